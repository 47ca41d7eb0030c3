// Stand-in for the engine (Unity): Resources.Load of sprites from PNG files beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads sprites from "Resources/&lt;path&gt;.png" in the program's folder: a sprite of the image's size,
    /// pivot at the centre, 100 pixels per unit. The same path gives the same sprite; a missing file gives null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Sprite> Loaded = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return null;
            if (Loaded.TryGetValue(path, out Sprite cached) && cached != null) return cached as T;

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            if (!ReadPngSize(file, out int width, out int height)) return null;

            var texture = new Texture2D(width, height);
            texture.name = Path.GetFileName(path);
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f);
            sprite.name = Path.GetFileName(path);
            Loaded[path] = sprite;
            return sprite as T;
        }

        /// <summary>
        /// Width and height from the PNG header (the IHDR chunk right after the 8-byte signature).
        /// </summary>
        private static bool ReadPngSize(string file, out int width, out int height)
        {
            width = height = 0;
            var header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                if (stream.Read(header, 0, 24) < 24) return false;
            }
            if (header[0] != 0x89 || header[1] != (byte)'P' || header[2] != (byte)'N' || header[3] != (byte)'G') return false;
            width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return true;
        }
    }
}
