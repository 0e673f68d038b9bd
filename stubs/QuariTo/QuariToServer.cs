// Stand-in for the QuariTo cross-promotion ad server: no network. It serves the banners of a local folder
// (QuariToSettings.BannerFolder: each <key>.png a banner promoting the app whose bundle id is <key>), one
// after another, and answers each request on the next frame, as a server answers later. The shows and
// clicks it registers are kept in Shows and Clicks (for the tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public static class QuariToServer
    {
        public static readonly List<string> Shows = new List<string>();
        public static readonly List<string> Clicks = new List<string>();
        private static readonly Queue<Action> answers = new Queue<Action>();
        private static int next;

        static QuariToServer()
        {
            EngineLoop.Updated += () => { while (answers.Count > 0) answers.Dequeue()(); };
            EngineLoop.Resetting += () => { Shows.Clear(); Clicks.Clear(); answers.Clear(); next = 0; };
        }

        // The next banner of the folder, or null when there is none.
        public static void RequestBanner(Action<BBObject> callback)
        {
            string folder = QuariToSettings.BannerFolder;
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png").OrderBy(f => f).ToArray() : new string[0];
            BBObject banner = null;
            if (files.Length > 0)
            {
                string key = Path.GetFileNameWithoutExtension(files[next++ % files.Length]);
                banner = new BBObject { key = key, link = "https://play.google.com/store/apps/details?id=" + key };
            }
            answers.Enqueue(() => callback(banner));
        }

        public static byte[] DownloadImage(BBObject banner)
        {
            string path = Path.Combine(QuariToSettings.BannerFolder ?? string.Empty, banner.key + ".png");
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static void RegisterShow(BBObject banner, Action<QuariToBannerShowRequestData> callback)
        {
            string token = banner.key + "#" + (Shows.Count + 1);
            Shows.Add(token);
            answers.Enqueue(() => callback(new QuariToBannerShowRequestData { success = true, token = token }));
        }

        public static void RegisterClick(string token, long time, int x, int y, Action<bool> callback)
        {
            bool known = Shows.Contains(token);
            if (known) Clicks.Add(token + " after " + time + " ms at " + x + "," + y);
            answers.Enqueue(() => callback(known));
        }
    }
}
