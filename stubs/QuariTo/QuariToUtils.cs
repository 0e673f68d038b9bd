// Stand-in for the QuariTo plug-in's helpers: the clock (milliseconds), turning a banner a quarter turn
// for the screen's orientation, finding a child object by name, and reading/writing the image cache files.
using System;
using System.IO;
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public static class QuariToUtils
    {
        public static long getTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static Sprite RotateSprite(Sprite sprite, bool clockwise)
        {
            Texture2D source = sprite.texture;
            if (source == null) return sprite;
            int w = source.width, h = source.height;
            Color[] from = source.GetPixels(0);
            Color[] to = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int nx = clockwise ? y : h - 1 - y;
                    int ny = clockwise ? w - 1 - x : x;
                    to[ny * h + nx] = from[y * w + x];
                }
            }
            Texture2D rotated = new Texture2D(h, w);
            rotated.SetPixels(to);
            rotated.Apply();
            return Sprite.Create(rotated, new Rect(0, 0, h, w), new Vector2(0.5f, 0.5f));
        }

        public static GameObject FindObject(this GameObject parent, string name)
        {
            foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
            {
                if (child.name == name) return child.gameObject;
            }
            return null;
        }
    }

    public static class QuariToIO
    {
        public static byte[] LoadByte(string path)
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static void SaveByte(byte[] data, string path)
        {
            if (data != null) File.WriteAllBytes(path, data);
        }
    }
}
