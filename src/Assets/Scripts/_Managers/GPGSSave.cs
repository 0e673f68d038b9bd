/*
 * Wraps the Google Play Games saved-games client for one save file at a time. Saving and loading
 * both open the named file with automatic conflict resolution that keeps the version with the
 * longest playtime, reading cache or network, and only inside that open callback commit or read
 * data. The slot pickers show the GPGS window with up to MAX_SLOTS entries and hand back a file
 * name. Every result arrives asynchronously through callbacks; save failures are only logged.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

// Сохранения в облаке Google Play Games (Saved Games): запись и чтение слота, выбор слота в окне GPGS
public static class GPGSSave
{
    /// <summary>
    /// Most saved games listed in the picker window.
    /// </summary>
    private const uint MAX_SLOTS = 3;

    private static ISavedGameClient Client
    {
        get { return PlayGamesPlatform.Instance.SavedGame; }
    }

    public static void SaveToCloud(string fileName, byte[] saveData, byte[] pngData, TimeSpan playedTime)
    {
        Client.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
            (SavedGameRequestStatus status, ISavedGameMetadata game) =>
            {
                if (status != SavedGameRequestStatus.Success)
                {
                    MyDebug.Log("GPGSSave: open " + fileName + " " + status);
                    return;
                }

                // The description is the localized saved text plus local time; cover image and
                // played time go with the committed data.
                SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
                    .WithUpdatedDescription(Localization.GetText("#GameSaved") + " " + DateTime.Now)
                    .WithUpdatedPngCoverImage(pngData)
                    .WithUpdatedPlayedTime(playedTime)
                    .Build();
                // Commit needs the metadata handle from the successful open, so it cannot run
                // before the open callback.
                Client.CommitUpdate(game, update, saveData, (SavedGameRequestStatus result, ISavedGameMetadata saved) =>
                {
                    MyDebug.Log("GPGSSave: save " + fileName + " " + result);
                });
            });
    }

    // callbackData - сохранение (null при ошибке), callbackURL - адрес картинки слота
    public static void LoadFromCloud(string fileName, Action<SaveLoad> callbackData, Action<string> callbackURL)
    {
        Client.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
            (SavedGameRequestStatus status, ISavedGameMetadata game) =>
            {
                // Both callbacks get null on open failure, so in each path callers receive exactly
                // one call of each.
                if (status != SavedGameRequestStatus.Success)
                {
                    MyDebug.Log("GPGSSave: open " + fileName + " " + status);
                    callbackData(null);
                    callbackURL(null);
                    return;
                }

                Client.ReadBinaryData(game, (SavedGameRequestStatus result, byte[] data) =>
                {
                    bool success = result == SavedGameRequestStatus.Success;
                    // A failed read gives null for both data and cover image address.
                    callbackData(success ? SaveController.ByteArrayObjectTo(data) : null);
                    callbackURL(success ? game.CoverImageURL : null);
                });
            });
    }

    // Имя выбранного файла, новое имя для нового слота, null - выбор отменён или не удался
    public static void SelectSlotToSave(Action<string> callbackFileName)
    {
        // The two true arguments let the picker offer creating a new save and deleting existing
        // ones.
        Client.ShowSelectSavedGameUI(Localization.GetText("#SaveGame"), MAX_SLOTS, true, true, (SelectUIStatus status, ISavedGameMetadata game) =>
        {
            if (status != SelectUIStatus.SavedGameSelected)
            {
                callbackFileName(null);
                return;
            }
            // When the picker returns no existing file name, a new name is built from "save_" plus
            // SaveController's time string.
            callbackFileName(game != null && !string.IsNullOrEmpty(game.Filename) ? game.Filename : "save_" + SaveController.GetDataTimeToString());
        });
    }

    public static void SelectSlotToLoad(Action<string> callbackFileName)
    {
        // The load picker allows neither creating nor deleting; cancel, failure or a missing game
        // give null.
        Client.ShowSelectSavedGameUI(Localization.GetText("#LoadGame"), MAX_SLOTS, false, false, (SelectUIStatus status, ISavedGameMetadata game) =>
        {
            callbackFileName(status == SelectUIStatus.SavedGameSelected && game != null ? game.Filename : null);
        });
    }
}
