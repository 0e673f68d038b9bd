// Stand-in for UnityEngine.LayerMask with the project's layer table (Unity's built-in layers and the game's own).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, this LayerMask carries no mask value or int conversion, only static lookups.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Terrain", "NPC", "Buildings", "Resources", "ResourcesBig", "StaticBig", "StaticSmall"
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
        }
    }
}
