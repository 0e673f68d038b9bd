/*
 * Keeps a list of nearby transforms whose tags match Targets, filled and emptied by trigger enter
 * and exit events on this object's collider, and returns the closest live one through GetTaret.
 * Entries are pruned lazily: far ones when the player teleports, and destroyed, inactive or dead
 * ones whenever GetTaret runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target radar for animals
/// </summary>
public class AnimalsAutoTarget : MonoBehaviour
{
	private ResourcesTemplate resource;
	private Transform thisTransform;
	
	public List<Transform> Resources = new List<Transform>();
	public string[] Targets = {"Player"};
	
	void Start()
	{
		this.thisTransform = base.transform;
		Events.instance.AddListener<EventPlayerTeleport>(ActionPlayerTP);
	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<EventPlayerTeleport>(ActionPlayerTP);
	}

	void ActionPlayerTP(EventPlayerTeleport res)
	{
		int n = Resources.Count;
		
		// Walks backwards so RemoveAt does not shift entries still to be checked; a destroyed
		// entry gets distance 10000, so it is always dropped.
		for (int i = n; i > 0; i--)
		{
			float dist = Resources[i - 1] != null
				? (transform.position - Resources[i - 1].position).sqrMagnitude
				: 10000f;

			// This is a squared distance, so the cut-off is about 63 units; an offset of (50,0,50)
			// gives 5000 and is removed.
			if (dist > 4000f)
			{
				Resources.RemoveAt(i - 1);
			}
		}
	}

	public void OnTriggerEnter(Collider col)
	{
		if (col.tag.CompareTo("Untagged") == 0)
		{
			return;
		}

		Transform res = col.transform;
		for (int i = 0; i < Targets.Length; i++)
		{
			// The Contains check stops a transform that leaves and re-enters from being listed
			// twice.
			if (res.tag.CompareTo(Targets[i]) == 0 && !Resources.Contains(res))
			{
				Resources.Add(res);
				return;
			}
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Untagged")
		{
			return;
		}

		Transform res = col.transform;
		if (Resources.Contains(res))
		{
			Resources.Remove(res);
		}
	}

	public Transform GetTaret()
	{
		if (Resources.Count <= 0)
		{
			return null;
		}
		// Actualizamos datos
		float min_dis = float.MaxValue;
		int min_index = 0;
		
		for (int i = 0; i < Resources.Count; i++)
		{
			// Comprobar si Resources[i] es destruido
			if( Resources[i] == null || !Resources[i].gameObject.activeSelf ) {
				// Stepping i back after RemoveAt makes the next pass check the entry that slid
				// into this slot.
				Resources.RemoveAt( i );
				i--;
				continue;
			}
			// Comprobar si el item está muerto
			AnimalController ac = Resources[i].gameObject.GetComponent<AnimalController>();
			if( ac != null && ac.isDie ) {
				Resources.RemoveAt( i );
				i--;
				continue;
			}
			var pos = Resources[i].position;
			
			float dis = (thisTransform.position - pos).sqrMagnitude;
			if (dis < min_dis)
			{
				min_index = i;
				min_dis = dis;
			}
		}
		
		// Pruning can empty the list, and min_index would then be stale, so null is returned.
		if (Resources.Count > 0)
		{
			
			return Resources[min_index];
		}
		else
		{
			return null;
		}
	}
	
	public void Remove(Transform resource)
	{
		if (resource != null)
		{
			Resources.Remove(resource);
		}
	}
	
	public void SetRadius(float r)
	{
		SphereCollider col = GetComponent<SphereCollider>();
		if (col != null)
		{
			col.radius = r;
		}
	}
}
