/*
 * Keeps one spawned block per building id. The blocks appear and go through listeners registered
 * on the Events singleton in Awake and removed in OnDestroy. A spawn event first removes any block
 * with the same id, then builds a new one with the scene's BuildScript. Removed blocks go back to
 * the object pool. CheckPosition and GetBuildBlock read the same dictionary.
 */
using System.Collections.Generic;
using Survival.Building;
using UnityEngine;

// Постройки игрока на карте: появляются и исчезают по событиям BuildingManager (и сохранённые - при загрузке)
public class SpawnBuildingController : MonoBehaviour
{
    /// <summary>
    /// Squared distance, so positions closer than 0.1 units count as the same place.
    /// </summary>
    private const float SAME_POSITION_SQR = 0.01f;
    private readonly Dictionary<int, BuildBlock> blocks = new Dictionary<int, BuildBlock>();

    private void Awake()
    {
        // Paired with the removal in OnDestroy so the Events singleton does not call into a
        // destroyed object.
        Events.instance.AddListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.AddListener<EventBuildingDespawn>(BuildingDespawnListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventBuildingSpawn>(BuildingSpawnListener);
        Events.instance.RemoveListener<EventBuildingDespawn>(BuildingDespawnListener);
    }

    private void BuildingSpawnListener(EventBuildingSpawn arg)
    {
        int id = arg.building.buildingUniqueId;
        // A repeated spawn event for the same id replaces the old block instead of leaving two.
        Despawn(id);
        // Falls back to searching the scene when there is no SceneController or it has no
        // BuildScript.
        BuildScript buildScript = SceneController.instance != null ? SceneController.instance.buildScript : null;
        if (buildScript == null)
        {
            buildScript = FindObjectOfType<BuildScript>();
        }
        if (buildScript == null)
        {
            Debug.LogError("SpawnBuildingController: no BuildScript to spawn building " + id);
            return;
        }
        BuildBlock block = buildScript.BuildingSpawn(arg.building, transform);
        // A null result leaves the id unmapped, since the old block was already removed.
        if (block != null)
        {
            blocks[id] = block;
        }
    }

    private void BuildingDespawnListener(EventBuildingDespawn arg)
    {
        Despawn(arg.id);
    }

    private void Despawn(int id)
    {
        BuildBlock block;
        if (!blocks.TryGetValue(id, out block))
        {
            return;
        }
        // The entry is removed even when its object was already destroyed.
        blocks.Remove(id);
        if (block != null)
        {
            PullObjects.Return(block.gameObject);
        }
    }

    public BuildBlock GetBuildBlock(int id)
    {
        BuildBlock block;
        return blocks.TryGetValue(id, out block) ? block : null;
    }

    // Стоит ли уже постройка этого типа (-1 - любого) на этом месте
    public bool CheckPosition(int buildType, Vector3 position)
    {
        foreach (BuildBlock block in blocks.Values)
        {
            // Inactive or destroyed blocks, such as ones back in the pool, are ignored.
            if (block == null || !block.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (buildType >= 0 && block.buildType != buildType)
            {
                continue;
            }
            // Two blocks 0.05 apart give 0.0025 < 0.01 and match; 0.2 apart give 0.04 and do not.
            if ((block.transform.position - position).sqrMagnitude < SAME_POSITION_SQR)
            {
                return true;
            }
        }
        return false;
    }
}
