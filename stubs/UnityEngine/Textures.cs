// Stand-in for Unity's texture pixels and render textures: a Texture2D keeps its pixels (row 0 at the bottom)
// in memory; images are written as PNG and read back by LoadImage. JPEG is not rebuilt: EncodeToJPG writes
// the same PNG, which LoadImage reads like any image. A RenderTexture holds what a Camera rendered into it.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public partial class Texture2D
    {
        /// <summary>
        /// The format and mip chain arguments are ignored, so an RGB24 texture still keeps the
        /// alpha it is given, unlike Unity, where RGB24 stores no alpha and reads back alpha as 1.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Coordinates wrap, as a texture repeats by default.
        public Color GetPixel(int x, int y)
        {
            if (width <= 0 || height <= 0) return Color.clear;
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return Pixels[y * width + x];
        }

        // The pixels of a mip level: each the mean of its block of the full image.
        public Color[] GetPixels(int miplevel)
        {
            int block = 1 << miplevel;
            int w = Math.Max(1, width >> miplevel), h = Math.Max(1, height >> miplevel);
            var result = new Color[w * h];
            Color32[] src = Pixels;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color sum = Color.clear;
                    int n = 0;
                    for (int by = y * block; by < Math.Min(height, (y + 1) * block); by++)
                    {
                        for (int bx = x * block; bx < Math.Min(width, (x + 1) * block); bx++)
                        {
                            sum += src[by * width + bx];
                            n++;
                        }
                    }
                    result[y * w + x] = n > 0 ? sum * (1f / n) : Color.clear;
                }
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            Color32[] dst = Pixels;
            for (int i = 0; i < colors.Length; i++)
            {
                dst[i] = colors[i];
            }
        }

        // The pixels are used from memory; there is no graphics card to upload them to.
        public void Apply()
        {
        }

        // Copies from the active render texture; without one, the screen, where nothing is drawn.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            Color32[] dst = Pixels;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int dx = destX + x, dy = destY + y, sx = (int)source.x + x, sy = (int)source.y + y;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    bool inside = rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height;
                    dst[dy * width + dx] = inside ? rt.Pixels[sy * rt.width + sx] : new Color32(0, 0, 0, 255);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, Pixels);
        }

        public byte[] EncodeToJPG(int quality)
        {
            return EncodeToPNG();
        }

        /// <summary>
        /// Only 8-bit, non-interlaced RGB or RGBA PNG data is read here, and JPEG or any other PNG
        /// kind gives false, unlike Unity, whose LoadImage also reads JPEG and the other PNG kinds.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] decoded = Png.Decode(data, out w, out h);
            if (decoded == null) return false;
            width = w;
            height = h;
            pixels = decoded;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth and format arguments are ignored, so no depth buffer is made, unlike Unity.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }

    // PNG files of 8-bit RGB or RGBA pixels.
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] Encode(int width, int height, Color32[] pixels)
        {
            var raw = new MemoryStream();
            for (int row = height - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            var file = new MemoryStream();
            file.Write(Signature, 0, Signature.Length);
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", packed.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 33) return null;
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i]) return null;
            }
            int depth = 0, colorType = 0, interlace = 0;
            var packed = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = ReadInt(data, p);
                string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                int body = p + 8;
                if (len < 0 || body + len > data.Length) return null;
                if (type == "IHDR")
                {
                    width = ReadInt(data, body);
                    height = ReadInt(data, body + 4);
                    depth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "IDAT")
                {
                    packed.Write(data, body, len);
                }
                else if (type == "IEND")
                {
                    break;
                }
                p = body + len + 4;
            }
            int channels = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
            if (depth != 8 || channels == 0 || interlace != 0 || width <= 0 || height <= 0) return null;
            int stride = width * channels;
            var raw = new MemoryStream();
            packed.Position = 0;
            using (var z = new ZLibStream(packed, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            byte[] bytes = raw.ToArray();
            if (bytes.Length < (stride + 1) * height) return null;
            var pixels = new Color32[width * height];
            var prev = new byte[stride];
            var line = new byte[stride];
            for (int row = 0; row < height; row++)
            {
                int start = row * (stride + 1);
                byte filter = bytes[start];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int v = bytes[start + 1 + i];
                    switch (filter)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4: v += Paeth(a, b, c); break;
                    }
                    line[i] = (byte)v;
                }
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    pixels[y * width + x] = new Color32(line[o], line[o + 1], line[o + 2], channels == 4 ? line[o + 3] : (byte)255);
                }
                byte[] t = prev;
                prev = line;
                line = t;
            }
            return pixels;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteInt(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            var crcInput = new byte[4 + body.Length];
            Array.Copy(head, 4, crcInput, 0, 4);
            Array.Copy(body, 0, crcInput, 4, body.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32.Of(crcInput));
            s.Write(crc, 0, 4);
        }

        private static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    internal static class Crc32
    {
        private static readonly uint[] Table = MakeTable();

        private static uint[] MakeTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        public static uint Of(byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                c = Table[(c ^ b) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFFu;
        }
    }
}
