/*
 * Keeps the placed buildings keyed by a unique id, hands out the ids, and sends spawn and despawn
 * events for them. BuildingSpawn makes a template with a new id and, if the item has a despawn
 * time, a despawn record; CheckDespawn later removes records whose time has passed. pullItemId
 * holds the ids in use and must match the dictionary keys, which is why Load rebuilds it from the
 * buildings dictionary after it has been replaced.
 */
using System.Collections.Generic;
using SurvivalClient;
using UnityEngine;
using Survival.Building;

public class BuildingManager
{
	//------------------------------------------------------------
	// VARIABLES
	//------------------------------------------------------------

	private List<int> pullItemId = new List<int>();
	public List<ResourceDespawed> despawnList = new List<ResourceDespawed>();
	public XmlSerializableDictionary<int, BuildingTemplate> buildings = new XmlSerializableDictionary<int, BuildingTemplate>();

	//------------------------------------------------------------
	// FUNC
	//------------------------------------------------------------

	public void Load()
	{
        pullItemId.Clear();
        // Called after the buildings are set, for example through SetBuildings, to rebuild the id
        // list and spawn every building in the world.
        foreach (var key in buildings.Keys)
        {
            BuildingTemplate buildingTemplate = buildings[key];
			pullItemId.Add(buildingTemplate.buildingUniqueId);
            WorldEvents.BuildingSpawn(buildingTemplate);
		}
    }

    //------------------------------------------------------------

    public void Clear()
    {
		// Despawns each tracked id before both collections are emptied.
		foreach (var id in pullItemId)
        {
            WorldEvents.BuildingDespawn(id);
        }
        pullItemId.Clear();
        buildings.Clear();
    }

    //------------------------------------------------------------

    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        var builderTemplate = ParseObjects.instance.items.GetTemplate(buildingId);

        // An unknown item id creates nothing and sends no event.
        if (builderTemplate == null)
        {
            return;
        }

        BuildingTemplate bt = new BuildingTemplate();
        bt.buildingUniqueId = GetNewObjectId();
        bt.buildingId = buildingId;
        bt.childId = clickObjectId;
        bt.pos = pos;
        bt.heading = heading;
        bt.currentHp = builderTemplate.durability;
        buildings.Add(bt.buildingUniqueId, bt);
		// A despawn time of zero means the building stays; otherwise it is removed once the
		// player's time reaches now plus that duration.
		if (builderTemplate.properties.despawn_time != 0)
		{
			despawnList.Add(new ResourceDespawed(bt.buildingUniqueId, MyPlayer.instance.statistic.time + builderTemplate.properties.despawn_time));
        }
        WorldEvents.BuildingSpawn(bt);
    }

    //------------------------------------------------------------

    public void BuildingDespawn(int id)
    {
        WorldEvents.BuildingDespawn(id);
        ClearId(id);
        buildings.Remove(id);
        // Removes the id from all three stores so a later CheckDespawn cannot despawn a reused id.
        despawnList.RemoveAll(d => d.id == id);
    }

    //------------------------------------------------------------

    public void CheckDespawn(long time)
    {
		// Loops backwards so RemoveAt does not shift entries that have not been checked yet.
		for (int i = despawnList.Count - 1; i >= 0; i--)
		{
			if (despawnList[i].time <= time)
			{
				WorldEvents.BuildingDespawn(despawnList[i].id);
				pullItemId.Remove(despawnList[i].id);
				buildings.Remove(despawnList[i].id);
                despawnList.RemoveAt(i);
			}
		}
	}

	//------------------------------------------------------------

	public int GetTemplate(int id)
    {
        // Returns 0 when the id is unknown.
        return buildings.ContainsKey(id) ? buildings[id].buildingId : 0;
    }

	//------------------------------------------------------------

	private int GetNewObjectId()
	{
		if (pullItemId.Count == 0)
		{
			pullItemId.Add(1);
		}
		else
		{
			pullItemId.Sort((v1, v2) => { return v1.CompareTo(v2); });
			for (int i = 0; i < pullItemId.Count - 1; i++)
			{
				if (pullItemId[i + 1] - pullItemId[i] > 1)
				{
					// The new id is added at the end, so returning the last element returns it.
					pullItemId.Add(pullItemId[i]+1);
                    return pullItemId[pullItemId.Count - 1];
				}
			}
            pullItemId.Add(pullItemId[pullItemId.Count-1] + 1);
        }
        return pullItemId[pullItemId.Count - 1];
	}

	//------------------------------------------------------------

	private void ClearId(int id)
	{
		pullItemId.Remove(id);
	}

	//------------------------------------------------------------
	// SERIALIZATION WRAPPER
	//------------------------------------------------------------

	public XmlSerializableDictionary<int, BuildingTemplate> GetBuildings()
	{
		return buildings;
	}

	public void SetBuildings(XmlSerializableDictionary<int, BuildingTemplate> dict)
	{
		buildings = dict;
	}

	public List<ResourceDespawed> GetDespawed()
	{
		return despawnList;
	}

	public void SetDespawed(List<ResourceDespawed> despawed)
	{
		despawnList = despawed;
	}
}

//------------------------------------------------------------
