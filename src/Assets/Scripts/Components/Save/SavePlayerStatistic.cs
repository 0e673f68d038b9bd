/*
 * Stores the player statistics together with the chosen difficulty as one XML file under
 * data/statistic. It loads through SaveFile and saves through LoadSaveHelper with a backup.
 */
using System;
using System.Xml.Serialization;
using Survival;
using Survival.Save;
using SurvivalClient;

// Статистика игрока и сложность игры (data/statistic)
[Serializable]
[XmlRoot("save_statistic")]
public class SavePlayerStatistic
{
    private const string ROOT = "save_statistic";
    private const string PATH = "data/statistic";

    [XmlElement("statistics")]
    public PlayerStatistic Statistic;

    // null - сложность ещё не выбиралась
    [XmlElement("difficult")]
    public GameDifficult Difficult;

    public SavePlayerStatistic()
    {
    }

    public SavePlayerStatistic(PlayerStatistic statistic, GameDifficult difficult)
    {
        Statistic = statistic;
        Difficult = difficult;
    }

    public PlayerStatistic GetStatistic()
    {
        // A file without the statistics element leaves Statistic null, so callers get a fresh
        // PlayerStatistic.
        return Statistic ?? new PlayerStatistic();
    }

    public static SavePlayerStatistic LoadFromPersistentData()
    {
        return SaveFile.Load<SavePlayerStatistic>(ROOT, PATH);
    }

    public static void SaveCurrentStatistic(SavePlayerStatistic statistic)
    {
        LoadSaveHelper.SaveWithBackup(ROOT, statistic, PATH);
    }
}
