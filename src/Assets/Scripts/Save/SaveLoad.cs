/*
 * Serializable snapshot of the player for a save slot. The MyPlayer constructor copies position
 * and rotation from the player's saved values rather than a live transform, plus bed point, bag,
 * items, stats, difficulty and play time; the current region comes from SceneIsland.
 */
using System;
using System.Collections.Generic;

// Слот сохранения игрока для бинарного файла Save{slot}.bin и облака
[Serializable]
public class SaveLoad
{
    public string region;
    public SerializableVector3 position;
    public SerializableQuaternion rotation;
    public string bedRegion;
    public SerializableVector3 bedPosition;
    public int bagSize;
    public List<SavePlayerItems> items = new List<SavePlayerItems>();
    public XmlSerializableDictionary<StatEnum, float> playerStats = new XmlSerializableDictionary<StatEnum, float>();
    public Difficult difficult;
    // секунды, проведённые в игре
    public long statisticTime;

    /// <summary>
    /// Leaves every field at its initial value, so items and playerStats start as empty
    /// collections.
    /// </summary>
    public SaveLoad()
    {
    }

    public SaveLoad(MyPlayer player)
    {
        region = SceneIsland.instance.Region;
        position = player.savePosition;
        rotation = player.saveRotation;
        bedRegion = player.bedRegion;
        bedPosition = player.bedPosition;
        bagSize = player.bag.size;
        items = player.items.GetListForSave();
        playerStats = player.stats.playerStats.Clone();
        difficult = player.difficult.difficult;
        statisticTime = player.statistic.time;
    }

    public long GetStatisticTime()
    {
        return statisticTime;
    }
}
