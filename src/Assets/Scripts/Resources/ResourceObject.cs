/*
 * Controls how a respawnable resource object looks and when it shows. It refuses to appear when
 * CheckOnBuilding reports true, fades out through a dissolve over a few seconds when despawned,
 * and switches an outline highlight on and off. Looks change by swapping materials on its
 * renderers: each material found in one array is replaced by the material at the same index in
 * another. currentMat records which set is in place, and InStateChange keeps a second dissolve
 * from starting while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ResourceObject : UniqueObject
{	
	private enum ResourcesMaterial { staticMat, dissolvingMat, outlineMat}

	public Material[] dissolvingMat;
	public Material[] staticMat;
	public Material[] outlineMat;
	
	private List<Renderer> rendsList;
	
	private ResourcesMaterial currentMat;
	
	private bool InStateChange; // переход между состояниями активен или респавн
	
	public void Awake()
	{
		ResourceObject = this;
	}
	
	public override void Show()
	{
		// An object that overlaps a building is hidden and marked for respawn instead of being
		// shown.
		if(CheckOnBuilding()) {
			Hide();
			thisState = ResourceState.RESPAWN;
			return;
		}	
	
		base.Show();
		SetStaticMaterials();
	}
	
	public override void SpawnObject()
	{
		if(CheckOnBuilding()) {
			Hide();
			return;
		}	
	
		thisState = ResourceState.ACTIVE;
	
        base.SpawnObject();

	    SetStaticMaterials();
		SetCollider(true);
	}
	
	public override void DespawnObject()
	{
		// The object is already waiting for respawn, so there is nothing to despawn.
		if(thisState == ResourceState.RESPAWN) return;
		
		base.DespawnObject();
		
		SetCollider(false);
		
		if(!InStateChange)
		{
			InStateChange = true;
		    StartCoroutine(Despawn());
		}
	}

	public void ShowToDistance()
	{
		// Distance culling: only active resources are turned back on, and any other state keeps
		// the object off.
		if(thisState.Equals(ResourceState.ACTIVE))
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);	
		}
	}
	
	public void HideToDistance()
	{
		if(thisState.Equals(ResourceState.ACTIVE))
		{
			gameObject.SetActive(false);
		}
	}
	
	IEnumerator Despawn()
	{
		float timeMax = 3f;
	    SetDissolvingMaterials();
	    
		while (true)
		{
			// Counts down from 3 in TIME_DELTA steps every 0.05 seconds and feeds the remaining
			// value to the dissolve shader. At zero the object is marked for respawn and
			// deactivated.
			timeMax -= TIME_DELTA;
			
			if (timeMax <= 0) break;
			
			SetSliceAmount(timeMax);
		   
			yield return new WaitForSeconds(0.05f);
	    }
		
		thisState = ResourceState.RESPAWN;
		InStateChange = false;
		
		gameObject.SetActive(false);
	}

	//#######   OUTLINE   #########
	
	public void OutlineObject()
	{
		// The arrays are paired by index, so the highlight is applied only when both have the same
		// length and the static set is in place.
		if(outlineMat.Length == staticMat.Length && currentMat == ResourcesMaterial.staticMat)
		{
			currentMat = ResourcesMaterial.outlineMat;
			SetMaterials(staticMat, outlineMat);
		}		
	}
	
	public void DeOutlineObject()
	{
		if(outlineMat.Length == staticMat.Length && currentMat == ResourcesMaterial.outlineMat)
		{
			SetMaterials(outlineMat, staticMat);
			currentMat = ResourcesMaterial.staticMat;
		}
	}

	#region SET_MATERIAL
	
	[ContextMenu("SetStaticMaterials")]
	private void SetStaticMaterials() {
		SetMaterials(dissolvingMat, staticMat, true);	
		currentMat = ResourcesMaterial.staticMat;
	}

	[ContextMenu("SetDissolvingMaterials")]
	private void SetDissolvingMaterials() {
		SetMaterials(outlineMat, dissolvingMat, true);
		currentMat = ResourcesMaterial.dissolvingMat;
	}
	
	private void SetMaterials(Material[] fromMats,Material[] toMats, bool isAll = false)
	{
		FindRenderers(isAll);
		
		foreach(Renderer r in rendsList)
		{
			Material[] sharedMats = r.sharedMaterials;
			
			for(int i = 0; i < sharedMats.Length; i++)
			{
				int matIndex = MaterialInArray(sharedMats[i], fromMats);
				
				if(matIndex >= 0)
				{
					// Materials not found in fromMats are kept as they are.
					sharedMats[i] = toMats[matIndex];
				}
			}
			
			// sharedMaterials hands back a copy, so the edited array has to be assigned back.
			r.sharedMaterials = sharedMats;
		}
		
	    ClearRenderers();
	}
	
	private void SetSliceAmount(float value)
	{
	 	foreach (Material mat in dissolvingMat)
		{
	       // These are shared material assets, so every renderer using them gets the same _Range
	       // value.
	       mat.SetFloat("_Range", value);
		}  
	}
	#endregion SET_MATERIAL
	
	private void FindRenderers(bool isAll)
	{
		// An existing list is reused, but SetMaterials clears it after each pass, so renderers are
		// collected fresh on every call.
		if(rendsList != null) return;
		
		rendsList = new List<Renderer>();
		
		// With no children, only this object's own renderers are used; otherwise those of the
		// whole hierarchy are.
		if(transform.childCount == 0)
		{
			Renderer[] thisRends = GetComponents<Renderer>();
			rendsList.AddRange(thisRends);
			// толькоо сам ебаьектик
		} else
		{
			Renderer[] rends = GetComponentsInChildren<Renderer>();
			rendsList.AddRange(rends);
		}
	}
	
	private void ClearRenderers()
	{
		rendsList = null;
	}
	
	private int MaterialInArray(Material mat, Material[] array)
	{
		for(int i = 0; i < array.Length; i++)
		{
			// Returns the first matching index, or -1 when there is no match.
			if(array[i].Equals(mat)) return i;
		}
		return -1;
	}
}
