/*
 * Object pool keyed by prefab name. GetObject hands out an inactive pooled instance or creates one
 * from a prefab found under Resources. ReturnObject either deactivates the object under a per-name
 * holder or destroys it. Loaded prefabs, holder transforms and instances are cached in three
 * dictionaries sharing the name key, which is also each instance's GameObject name, so a returned
 * object finds its pool by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PullObjects : MonoBehaviour
{
    private static PullObjects _instance;
    public Dictionary<string, GameObject> loadPrefab = new Dictionary<string, GameObject>();
    public Dictionary<string, Transform> parents = new Dictionary<string, Transform>();
    public Dictionary<string, List<GameObject>> child = new Dictionary<string, List<GameObject>>();

    private static string[] prefabPaths = new string[]
    {
        "prefab/Static/Stones/",
        "prefab/Static/stvol/",
        "prefab/Static/Grass/",
        "prefab/Static/",
        "prefab/Resources/",
        "prefab/Weapon/",
        "prefab/Buildings/",
        "prefab/Bullet/",
        "prefab/Dinos/",
        "prefab/Effects/",
    };

    /// <summary>
    /// Found lazily with FindObjectOfType on first access and then cached; stays null if no
    /// PullObjects exists in the scene.
    /// </summary>
    public static PullObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PullObjects>();
            }
            return _instance;
        }
    }

    [ContextMenu("Print Stat")]
    public void PrintStat()
    {
        Debug.Log("Load item: " + child.Keys.Count);
        foreach (var key in child.Keys)
        {
            Debug.Log(key + " " + child[key].Count);
        }
    }
    /// <summary>
    /// Example warm-up that creates seven inactive instances of palm2.
    /// </summary>
    [ContextMenu("PreLoad")]
    public void PreLoad()
    {
        PreLoad("palm2", 7);
    }
    public void PreLoad(string name, int count)
    {
        for (int i = 0; i < count; i++)
        {
            AddObject(name);
        }
    }

    public static GameObject Get(string name)
    {
        return instance.GetObject(name);
    }

    public static void Return(GameObject obj, bool destroy = false)
    {
        instance.ReturnObject(obj, destroy);
    }

    public GameObject GetObject(string name)
    {
        if (!child.ContainsKey(name))
        {
            return AddObject(name);
        }
        // Every object handed out is inactive, so callers must activate it; otherwise the next
        // call returns the same one.
        var item = child[name].Find(a => a != null && !a.activeSelf);
        if (item != null)
        {
            return item;
        }
        else
        {
            return AddObject(name);
        }
    }

    public void ReturnObject(GameObject obj, bool destroy = false)
    {
        if (!destroy)
        {
            // Keyed by obj.name, so renaming a pooled object sends it to a different holder.
            obj.transform.parent = GetParent(obj.name);
            obj.SetActive(false);
        }
        else
        {
            var name = obj.name;
            List<GameObject> tmpChild;
            if (child.TryGetValue(name, out tmpChild))
            {
                tmpChild.Remove(obj);
                // Once the last instance of a name is destroyed, its cached prefab is dropped too
                // and is reloaded on the next request.
                if (tmpChild.Count == 0)
                {
                    child.Remove(name);
                    loadPrefab.Remove(name);
                }
            }
            Destroy(obj);
        }

    }

    /// <summary>
    /// Returns null when no prefab is found. The new instance stays inactive and is named exactly
    /// name so later lookups by obj.name match.
    /// </summary>
    private GameObject AddObject(string name)
    {
        var prefab = GetPrefab(name);
        if (prefab == null)
            return null;

        var go = Instantiate(prefab);
        go.SetActive(false);
        go.name = name;
        go.transform.parent = GetParent(name);
        List<GameObject> list;
        if (!child.TryGetValue(go.name, out list))
        {
            list = new List<GameObject>();
            child.Add(name, list);
        }
        list.Add(go);
        child[name] = list;
        return go;
    }

    private GameObject GetPrefab(string name)
    {
        GameObject prefab = null;
        if (!loadPrefab.TryGetValue(name, out prefab))
        {
            // Folders are tried in listed order and the first match wins. Failed lookups are not
            // cached, so each retry searches every folder again.
            for (int i = 0; i < prefabPaths.Length; i++)
            {
                prefab = Resources.Load(prefabPaths[i] + name) as GameObject;
                if (prefab != null)
                    break;
            }
            if (prefab == null)
            {
                Debug.Log("Can't load " + name);
                return null;
            }
            loadPrefab.Add(name, prefab);
        }
        return prefab;
    }

    private Transform GetParent(string name)
    {
        Transform trans;
        if (!parents.TryGetValue(name, out trans))
        {
            // One holder per name, named with a leading underscore (for example _palm2), placed
            // under this object.
            var go = new GameObject();
            go.transform.parent = this.transform;
            go.name = string.Format("_{0}", name);
            trans = go.transform;
            parents.Add(name, trans);
        }
        return trans;
    }

}
