/*
 * Builds a ribbon mesh that trails behind the object. Each LateUpdate records a new cross-section
 * once the object has moved far enough, drops sections older than time seconds, and rebuilds the
 * mesh from those left. Sections are kept newest first in one list, so ageing removes from the end
 * and new points go in at the front. Init must have created the mesh before LateUpdate writes to
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshTrail : MonoBehaviour
{

	public float height = 2.0f;
	public float time = 2.0f;
	public float minDistance = 0.1f;
	public Color startColor = Color.white;
	public Color endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	public bool alwaysUp = false;

	private Vector3 lastPosition;
	private Vector3 myDirection;
	private List<MeshTrailSection> sections = new List<MeshTrailSection>();
	private Mesh mesh;
	private bool isInit;

	void Start()
	{
		Init();
	}
	[ContextMenu("Init")]
	bool Init()
	{
		// Repeated calls from Start, LateUpdate and the context menu create the mesh only once;
		// the method always returns true.
		if (isInit) { return true; }
		isInit = true;

		mesh = new Mesh();
		mesh.name = "TrailMesh";
		GetComponent<MeshFilter>().mesh = mesh;



		return isInit;
	}

	void LateUpdate()
	{
		if (!Init()) { return; }

		Vector3 p = transform.position;
		// The stored point sits half the height below the pivot, so with a world-up direction the
		// strip is centred on the object.
		p.y -= height / 2.0f;

		float currTime = Time.time;
		// Sections are inserted at index 0 with rising times, so the oldest is at the end and the
		// loop stops at the first one still young enough.
		while (sections.Count > 0 && currTime > sections[sections.Count - 1].time + time)
		{
			sections.RemoveAt(sections.Count - 1);
		}

		// Squared lengths avoid a square root; with minDistance 0.1 a section is added only after
		// moving more than 0.1 units from the newest one.
		if (sections.Count == 0 || (sections[0].point - p).sqrMagnitude > minDistance * minDistance)
		{
			MeshTrailSection section = new MeshTrailSection();
			section.point = p;
			if (alwaysUp)
			{
				section.upDir = Vector3.up;
			}
			else
			{
				section.upDir = transform.TransformDirection(Vector3.up);
			}
			section.time = currTime;
			sections.Insert(0, section);
		}

		// The mesh is cleared before the count check, so a trail with fewer than two sections
		// draws nothing.
		mesh.Clear();

		if (sections.Count < 2) { return; }

		Vector3[] vertices = new Vector3[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		Vector2[] uv = new Vector2[sections.Count * 2];

		MeshTrailSection last = sections[0];
		MeshTrailSection before = sections[0];
		// Section points are in world space while the MeshFilter draws in local space, so every
		// vertex goes through the inverse transform.
		Matrix4x4 m = transform.worldToLocalMatrix;
		for (int i = 0; i < sections.Count; i++)
		{
			last = before;
			before = sections[i];

			// U runs from 0 at the newest section toward 1 without reaching it; four sections give
			// 0, 0.25, 0.5 and 0.75.
			float lerp = i * 1.0f / sections.Count;

			Vector3 up = before.upDir;

			vertices[i * 2] = m.MultiplyPoint(before.point);
			vertices[i * 2 + 1] = m.MultiplyPoint(before.point + up * height);
			uv[i * 2] = new Vector2(lerp, 0.0f);
			uv[i * 2 + 1] = new Vector2(lerp, 1.0f);
			// Bottom vertices take startColor and top ones endColor, so the colour changes across
			// the height of the strip.
			colors[i * 2] = startColor;
			colors[i * 2 + 1] = endColor;
		}

		// Each neighbouring pair of sections forms a quad of two triangles; three sections give 12
		// indices: 0,1,2 / 2,1,3 and 2,3,4 / 4,3,5.
		int[] tris = new int[(sections.Count - 1) * 2 * 3];
		for (int i = 0; i < tris.Length / 6; i++)
		{
			tris[i * 6] = i * 2;
			tris[i * 6 + 1] = i * 2 + 1;
			tris[i * 6 + 2] = i * 2 + 2;

			tris[i * 6 + 3] = i * 2 + 2;
			tris[i * 6 + 4] = i * 2 + 1;
			tris[i * 6 + 5] = i * 2 + 3;
		}

		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = tris;
	}
}

/// <summary>
/// Record of one trail cross-section: its world-space base point, the direction the strip extends
/// in, and the Time.time when it was recorded.
/// </summary>
class MeshTrailSection
{
	public Vector3 point;
	public Vector3 upDir;
	public float time;
}
