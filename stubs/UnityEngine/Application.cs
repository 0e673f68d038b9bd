// Stand-in for UnityEngine.Application and SystemInfo: the save folder comes from the host (SURVIVAL_DATA);
// OpenURL prints the address; Quit ends the frame loop as Unity does on exit.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable
    }

    public static class Application
    {
        private static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("SURVIVAL_DATA");
                    SetPersistentDataPath(string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "save") : env);
                }
                return dataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            dataPath = path == null ? null : Path.GetFullPath(path);
            if (dataPath != null) Directory.CreateDirectory(dataPath);
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Always reports Android whatever the host is, whereas Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// Always reports NotReachable, whereas Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// The value is only stored and paces no frames; it starts at 0, whereas Unity's default is
        /// -1.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }
    }

    public static class SystemInfo
    {
        // Stable for this machine, as a device's id is.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }
}
