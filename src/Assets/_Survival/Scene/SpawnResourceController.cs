/*
 * Hides and restores a region's child ResourceObjects, found by uniqueId, in response to spawn and
 * despawn events. A map of ids to objects is built lazily on first use. The two event listeners
 * use it and are registered only while the component is enabled. Load asks the player's resource
 * manager to check resources against the game time; while that check runs, any despawn event calls
 * Hide instead of DespawnObject. ShowDespawed respawns every hidden or inactive child, so it
 * should run before Load to start from a full map.
 */
using System.Collections.Generic;
using UnityEngine;

// Ресурсы региона (дочерние ResourceObject): прячет добытые по уникальному id и возвращает возродившиеся
public class SpawnResourceController : MonoBehaviour
{
    /// <summary>
    /// Built once, from children that include inactive ones.
    /// </summary>
    private Dictionary<int, ResourceObject> objects;
    /// <summary>
    /// True only for the duration of Load. It makes the despawn listener hide the object at once.
    /// </summary>
    private bool isLoading;

    private Dictionary<int, ResourceObject> Objects
    {
        get
        {
            if (objects == null)
            {
                objects = new Dictionary<int, ResourceObject>();
                foreach (ResourceObject obj in GetComponentsInChildren<ResourceObject>(true))
                {
                    // When two children share a uniqueId, the later one replaces the earlier one.
                    objects[obj.uniqueId] = obj;
                }
            }
            return objects;
        }
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled region stops reacting and leaves no listener
        // registered in Events.
        Events.instance.AddListener<EventResourceDespawn>(ResourceDespawnListener);
        Events.instance.AddListener<EventResourceSpawn>(ResourceSpawnListener);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventResourceDespawn>(ResourceDespawnListener);
        Events.instance.RemoveListener<EventResourceSpawn>(ResourceSpawnListener);
    }

    // вернуть на карту все спрятанные ресурсы (перед загрузкой сохранения)
    public void ShowDespawed()
    {
        foreach (ResourceObject obj in Objects.Values)
        {
            // The null check skips children destroyed after the map was built, because Unity's
            // overloaded == reports them as null.
            if (obj != null && (obj.thisState != UniqueObject.ResourceState.ACTIVE || !obj.gameObject.activeSelf))
            {
                obj.SpawnObject();
            }
        }
    }

    // спрятать ресурсы, которые менеджер ресурсов считает удалёнными; возродившиеся он убирает из списка
    public void Load()
    {
        isLoading = true;
        MyPlayer.instance.resources.CheckResources(MyPlayer.instance.statistic.time);
        isLoading = false;
    }

    // позиции активных ресурсов данного типа
    public List<Vector3> GetObject(int typeId)
    {
        List<Vector3> list = new List<Vector3>();
        foreach (ResourceObject obj in Objects.Values)
        {
            // A resource must be both in the ACTIVE state and have an active GameObject. When
            // nothing matches, the list is returned empty.
            if (obj != null && obj.typeId == typeId && obj.thisState == UniqueObject.ResourceState.ACTIVE && obj.gameObject.activeSelf)
            {
                list.Add(obj.transform.position);
            }
        }
        return list;
    }

    private void ResourceDespawnListener(EventResourceDespawn arg)
    {
        ResourceObject obj;
        // Ids that do not belong to this region's children are ignored.
        if (!Objects.TryGetValue(arg.objectUniqueId, out obj) || obj == null)
        {
            return;
        }
        if (isLoading)
        {
            obj.Hide();
        }
        else if (obj.thisState == UniqueObject.ResourceState.ACTIVE)
        {
            obj.DespawnObject();
        }
    }

    private void ResourceSpawnListener(EventResourceSpawn arg)
    {
        ResourceObject obj;
        if (Objects.TryGetValue(arg.objectUniqueId, out obj) && obj != null)
        {
            obj.SpawnObject();
        }
    }
}
