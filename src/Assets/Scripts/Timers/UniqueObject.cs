/*
 * Base component for world objects that are hidden and shown again, tracking ACTIVE or RESPAWN
 * state; the despawn methods do nothing here and are virtual so derived classes can supply
 * behaviour.
 */
using UnityEngine;

public class UniqueObject : MonoBehaviour {

    public const float TIME_DELTA = 0.1f;

    public enum ResourceState
    {
        ACTIVE = 0,
        RESPAWN = 1
    }

    public ResourceState thisState = ResourceState.ACTIVE;

    public int typeId;
    public int uniqueId;

    public ResourceObject ResourceObject;
    
    public virtual void SpawnObject()
    {
        gameObject.SetActive(true);
        ResourceObject = GetComponent<ResourceObject>();
    }

    public virtual void DespawnObject()
    {
    }

    public virtual void DespawnObjectAfter(float time)
    {
    }

    /// <summary>
    /// Marks the object as waiting to respawn, stops its coroutines and deactivates it; the null
    /// check returns early when the GameObject is gone.
    /// </summary>
    public virtual void Hide()
    {
        if (gameObject == null)
            return;
        this.thisState = ResourceState.RESPAWN;
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        StopAllCoroutines();
        this.gameObject.SetActive(true);
        this.SetCollider(true);
    }

    /// <summary>
    /// GetComponentsInChildren also returns the object's own colliders, so those are set twice,
    /// with the same value.
    /// </summary>
    protected void SetCollider(bool value)
    {
        var cols = gameObject.GetComponents<Collider>();
        foreach (var collider in cols)
        {
            collider.enabled = value;
        }
        cols = gameObject.GetComponentsInChildren<Collider>();
        foreach (var collider in cols)
        {
            collider.enabled = value;
        }
    }

    /// <summary>
    /// Casts a sphere of radius 10 straight down from 1000 units above the object with no distance
    /// limit, and returns true as soon as any hit collider is tagged House; a failing tag check
    /// logs the collider name and moves on.
    /// </summary>
    protected bool CheckOnBuilding()
    {
        Ray ray = new Ray(transform.position + Vector3.up * 1000f, Vector3.down);
        var rCs = Physics.SphereCastAll(ray, 10f);
        foreach (var rC in rCs)
        {
            try
            {
                if (rC.collider.CompareTag("House"))
                {
                    return true;
                }
            }
            catch
            {
                Debug.Log(rC.collider.name);
            }
        }
        return false;
    }
}
