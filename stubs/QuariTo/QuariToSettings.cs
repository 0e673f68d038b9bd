// Stand-in for the QuariTo plug-in's settings: the init settings the game gives, and the folder the
// local ad-server stand-in serves banners from (environment variable SURVIVAL_QUARITO_BANNERS, or set).
using System;
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public class QuariToInitSettings
    {
        public bool isDebug;
        public string apiKey;
    }

    public static class QuariToSettings
    {
        public static string BannerFolder = Environment.GetEnvironmentVariable("SURVIVAL_QUARITO_BANNERS");

        public static void SetSettings(QuariToInitSettings settings)
        {
            if (settings.isDebug) Debug.Log("QuariTo: banners from " + (BannerFolder ?? "(no folder)"));
        }
    }
}
