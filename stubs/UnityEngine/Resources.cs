// Stands in for the Unity engine's Resources, TextAsset and AudioClip: files in the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // path without extension: .prefab -> GameObject asset, .csv/.txt -> TextAsset, .wav -> AudioClip; null when none.
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object found)) return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
            if (File.Exists(file + ".prefab")) return Prefab.LoadAsset(file + ".prefab", name, asset => cache[path] = asset);
            Object loaded = null;
            if (File.Exists(file + ".csv")) loaded = new TextAsset(File.ReadAllText(file + ".csv"));
            else if (File.Exists(file + ".txt")) loaded = new TextAsset(File.ReadAllText(file + ".txt"));
            else if (File.Exists(file + ".wav")) loaded = new AudioClip();
            if (loaded is null) return null;
            loaded.name = name;
            return cache[path] = loaded;
        }


        internal static void Clear() => cache.Clear();
    }
}
