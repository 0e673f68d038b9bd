// Stand-in for the small UnityEngine services the game touches: WWW (local files only; this machine has no
// network for the game), Social (no platform to sign in to, so the local user is not signed in unless a test
// signs one in),
// Assertions (a failed assertion logs an error, as Unity does by default), and the Analytics namespace.
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // Reads the file at once, so isDone is true on return.
    public class WWW
    {
        private readonly byte[] data;

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? new Uri(url).LocalPath : url;
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
                return;
            }
            data = new byte[0];
            Debug.LogError("WWW: cannot read " + url);
        }

        public bool isDone
        {
            get { return true; }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();
        // Only a test's own call signs a user in (SignInForTests); a new engine signs out.
        private static bool signedIn;

        static Social()
        {
            EngineLoop.Resetting += () => signedIn = false;
        }

        public static void SignInForTests()
        {
            signedIn = true;
        }

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Social: no platform to show leaderboards");
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Social: no platform to show achievements");
        }

        // No platform holds achievements for this user.
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return signedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(signedIn);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    using System;

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
        double percentCompleted { get; }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsNotNull<T>(T value) where T : class
        {
            if (value == null || (value is Object && !(value as Object))) Debug.LogError("Assertion failed. Value was Null");
        }
    }
}

namespace UnityEngine.Analytics
{
    // Only named in a using directive by the game.
    internal static class NamespaceMarker
    {
    }
}
