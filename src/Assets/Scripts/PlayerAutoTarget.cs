/*
 * Keeps a list of nearby targetable objects that have entered this trigger collider, and picks the
 * closest one roughly in front of the player. OnTriggerEnter adds resources, animals, dropboxes
 * and houses that carry a save point, chest or craft place. OnTriggerExit removes them, and
 * GetResource drops destroyed or inactive entries while it chooses. Entering or leaving a pet's
 * trigger switches the dino buttons in SceneController on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
public class PlayerAutoTarget : MonoBehaviour {
	
	ResourcesTemplate resource;
	Transform thisTransform;
	public List<Transform> Resources = new List<Transform>();
	
	void Awake() 
	{ 
		thisTransform = transform;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Untagged"))            
		{
			return;
		}
			
		Transform tr = col.transform;
		
		// Each tagged branch checks Contains, so a collider that enters twice is listed only once.
		if (tr.CompareTag("Resources") && !Resources.Contains(tr))                
		{ 
			Resources.Add(tr);
			return;
		}
			
		if (tr.CompareTag("Animals") && !Resources.Contains(tr))                
		{ 
			Resources.Add(tr); 
			return; 
		}
		
		if (tr.CompareTag("DropboxController") && !Resources.Contains(tr))                    
		{ 
			Resources.Add(tr); 
			return; 
		}
		
		// A House is a target only when it has one of these three components; any other house
		// falls through and is ignored.
		if (tr.CompareTag("House") && !Resources.Contains(tr) && tr.GetComponent<SavePoint>())
		{
			Resources.Add(tr); 
			return; 
		}

		if (tr.CompareTag("House") && !Resources.Contains(tr) && tr.GetComponent<PlayerChest>())
		{
			Resources.Add(tr); 
			return; 
		}

		if (tr.CompareTag("House") && !Resources.Contains(tr) && tr.GetComponent<CraftPlace>())
		{
			Resources.Add(tr); 
			return; 
		}
		
		if (tr.CompareTag("PlayerPet"))
		{
			SceneController.instance.EnableDinoButtons(true);
			return;
		}
		
	}
	
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Untagged")            
		{
			return;
		}
			
		Transform tr = col.transform;
		
		// Removal is tried for any tagged collider, so for a pet or an untracked object it simply
		// does nothing.
		if (Resources.Contains(tr))                
		{ 
			Resources.Remove(tr);
		}
		
		if (col.CompareTag("PlayerPet"))
		{
			SceneController.instance.EnableDinoButtons(false);
			return;
		}
		
	}

	public Transform GetResource()
	{                       
		if (Resources.Count <= 0)
		{
			return null;
		}
		
		float minDistance = float.MaxValue;
		float dist;
		
		int index = 0;
		Vector3 pos;
		
		for (int i = 0; i < Resources.Count; i++)
		{	
		
			// Entries destroyed or deactivated since they entered are dropped in place; i-- stops
			// the loop from skipping the element that shifts into slot i.
			if (Resources[i] == null || !Resources[i].gameObject.activeSelf)
			{
				Resources.RemoveAt(i);
				i--;
			}
			else
			{			
				pos = Resources[i].position;
				dist = (thisTransform.position - pos).sqrMagnitude;

				// Distances are compared squared, and a target must also lie within 60 degrees of
				// the facing direction. If no entry does, index stays 0 and the first remaining
				// entry is returned.
				if (dist < minDistance && Vector3.Angle(thisTransform.forward, pos - thisTransform.position) <= 60)
				{
					index = i;
					minDistance = dist;
				}
			}
		}

		// The pruning above may have emptied the list.
		if (Resources.Count <= 0)
		{
			return null;
		}
		
		return Resources[index];
	}
	
	public void RemoveResource(Transform resource)
	{
		if(resource != null)
		{
			Resources.Remove(resource);
		}
	}
		
}
