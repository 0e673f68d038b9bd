using System.Collections.Generic;
using SurvivalClient;
using UnityEngine;

// Животные региона (дочерние AnimalObject): прячет убитые по уникальному id до их возрождения
public class SpawnAnimalController : MonoBehaviour
{
    private Dictionary<int, AnimalObject> objects;

    private Dictionary<int, AnimalObject> Objects
    {
        get
        {
            if (objects == null)
            {
                objects = new Dictionary<int, AnimalObject>();
                foreach (AnimalObject obj in GetComponentsInChildren<AnimalObject>(true))
                {
                    objects[obj.uniqueId] = obj;
                }
            }
            return objects;
        }
    }

    // вернуть на карту всех спрятанных животных (перед загрузкой сохранения)
    public void ShowDespawed()
    {
        foreach (AnimalObject obj in Objects.Values)
        {
            if (obj != null && !obj.gameObject.activeSelf)
            {
                obj.thisState = UniqueObject.ResourceState.ACTIVE;
                obj.Show();
            }
        }
    }

    // спрятать убитых животных; у которых время возрождения прошло - убрать из списка менеджера
    public void Load()
    {
        long time = MyPlayer.instance.statistic.time;
        List<ResourceDespawed> despawed = MyPlayer.instance.animals.GetDespawed();
        despawed.RemoveAll(d => d.time != 0 && d.time <= time);
        foreach (ResourceDespawed d in despawed)
        {
            AnimalObject obj;
            if (Objects.TryGetValue(d.id, out obj) && obj != null)
            {
                obj.Hide();
            }
        }
    }

    // позиции живых животных данного типа
    public List<Vector3> GetObject(int typeId)
    {
        List<Vector3> list = new List<Vector3>();
        foreach (AnimalObject obj in Objects.Values)
        {
            if (obj != null && obj.typeId == typeId && obj.gameObject.activeSelf)
            {
                list.Add(obj.transform.position);
            }
        }
        return list;
    }
}
