// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame). Sign-in is not rebuilt:
// nobody is signed in, so scores load empty, achievements do not move, and saved-games requests fail
// with an authentication error. A user a test signs in (Social.SignInForTests) keeps saved games in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        private static PlayGamesPlatform instance;
        private readonly SavedGameClient savedGame = new SavedGameClient();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGame; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is dropped, so EnableSavedGames has no effect in this stub. The
            // real InitializeInstance uses the configuration to set up the client.
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            // This only returns the instance. It does not make it the active social platform
            // (Social.Active), as the real Activate does.
            if (DebugLogEnabled) Debug.Log("GooglePlayGames: activated, not signed in");
            return Instance;
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            callback(new LeaderboardScoreData { PlayerScore = new PlayGamesScore() });
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            callback(false);
        }

        // The signed-in user's saved games: file name to data.
        public static readonly Dictionary<string, byte[]> SavedGames = new Dictionary<string, byte[]>();

        static PlayGamesPlatform()
        {
            EngineLoop.Resetting += () => SavedGames.Clear();
        }

        private class SavedGameClient : ISavedGameClient
        {
            private class Metadata : ISavedGameMetadata
            {
                public string Filename { get; set; }

                public string CoverImageURL
                {
                    get { return null; }
                }
            }

            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                if (Social.localUser.authenticated) completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
                else completedCallback(SavedGameRequestStatus.AuthenticationError, null);
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (!Social.localUser.authenticated)
                {
                    callback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                // Only the bytes are kept. The description, cover image and played time in
                // updateForMetadata are ignored, whereas the real client stores them with the
                // save.
                SavedGames[metadata.Filename] = updatedBinaryData;
                callback(SavedGameRequestStatus.Success, metadata);
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                if (!Social.localUser.authenticated)
                {
                    completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                byte[] data;
                SavedGames.TryGetValue(metadata.Filename, out data);
                completedCallback(SavedGameRequestStatus.Success, data ?? new byte[0]);
            }

            public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
            {
                // This fails even for a user that a test signed in, so no selection screen is ever
                // shown. The real call opens one.
                callback(SelectUIStatus.AuthenticationError, null);
            }
        }
    }

    public class PlayGamesScore
    {
        public long value;
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        PlayerCentered = 2
    }

    public enum LeaderboardCollection
    {
        Public = 1
    }

    public enum LeaderboardTimeSpan
    {
        AllTime = 3
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public class LeaderboardScoreData
    {
        public PlayGamesScore PlayerScore;
    }

    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames;

        public class Builder
        {
            private readonly PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

            public Builder EnableSavedGames()
            {
                configuration.EnableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return configuration;
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3
    }

    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        AuthenticationError = -3
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string CoverImageURL { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string Description;
        public byte[] PngCoverImage;
        public TimeSpan? PlayedTime;

        public class Builder
        {
            private readonly SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();

            public Builder WithUpdatedDescription(string description)
            {
                update.Description = description;
                return this;
            }

            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage)
            {
                update.PngCoverImage = newPngCoverImage;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.PlayedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return update;
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }
}
