/*
 * Keeps a list of per-layer cull factors and turns it into Camera.main's per-layer cull distances,
 * scaled by the current view distance. LoadLayer and ClearLayer fill or empty the list from the
 * inspector. The underwater and default methods change factors, which take effect on the next
 * UpdateCullDistances call. Start must run first, since it caches the camera that call uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraClipLayer : MonoBehaviour
{

	public List<ClipLayer> list = new List<ClipLayer>();
	private float minCameraDistance;
	private Camera _camera;

	[ContextMenu("Load")]
	public void LoadLayer()
	{
		var camera = Camera.main;
		float[] distance = camera.layerCullDistances;

		for (int i = 0; i <= 31; i++)
		{
			string name = LayerMask.LayerToName(i);
			// Unnamed layers are skipped. An existing entry only has its name refreshed and keeps
			// its distance, while a new entry takes the camera's current cull distance for that
			// layer.
			if (name.Length > 0)
			{
				ClipLayer layer = list.Find(x => x.id == i);
				if (layer == null)
				{
					list.Add(new ClipLayer(i, name, distance[i]));
				}
				else
				{
					layer.name = name;
				}
			}
		}
	}
	[ContextMenu("Clear")]
	public void ClearLayer()
	{
		list.Clear();
	}
	void Start()
	{
		minCameraDistance = MyGameManager.MinCameraDistance;
		_camera = Camera.main;
		// Spherical culling measures distance from the camera position rather than along its
		// forward axis.
		_camera.layerCullSpherical = true;
	}
	private void FixedUpdate()
	{
	}

	/// <param name="cameraDistance"> Camera far plane</param>
	public void UpdateCullDistances(float cameraDistance)
	{

		float newDistance;
		float[] layerDistances = _camera.layerCullDistances;
		foreach (var item in list)
		{

			// Factor times view distance, raised to the minimum camera distance: with 600 and
			// factor 0.5 the layer culls at 300, while factor 0.1 gives 60, which is lifted to the
			// minimum if that is higher. Layers absent from the list keep their current values.
			newDistance = cameraDistance * item.distance;
			newDistance = (newDistance < minCameraDistance ? minCameraDistance : newDistance);
			layerDistances[item.id] = newDistance;
		}

		_camera.layerCullDistances = layerDistances;
	}

	#region Underwater
	public void UnderwaterClipLayer()
	{
		// Each of these names must be in the list: Find returns null otherwise, and the assignment
		// throws.
		list.Find(itm => itm.name == "Resources").distance = 0.1f;
		list.Find(itm => itm.name == "ResourcesBig").distance = 0.1f;
		list.Find(itm => itm.name == "StaticBig").distance = 0.1f;
		list.Find(itm => itm.name == "Buildings").distance = 0.1f;
		list.Find(itm => itm.name == "NPC").distance = 0.2f;
	}

	public void DefaultClipLayer()
	{
		list.Find(itm => itm.name == "Resources").distance = 0.75f;
		list.Find(itm => itm.name == "ResourcesBig").distance = 0.8f;
		list.Find(itm => itm.name == "StaticBig").distance = 1;
		list.Find(itm => itm.name == "Buildings").distance = 0.5f;
		list.Find(itm => itm.name == "NPC").distance = 1;
	}
	#endregion

}

/// <summary>
/// Inspector-editable entry pairing a layer index and name with its cull factor.
/// </summary>
[System.Serializable]
public class ClipLayer
{
	public string name;
	public int id;
	[Range(0f, 1f)]
	public float distance;

	public ClipLayer(int id, string name, float distance)
	{
		this.id = id;
		this.name = name;
		this.distance = distance;
	}


}
