// Stands in for the Unity engine's PlayerPrefs: a JSON file in Application.persistentDataPath, written on Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Read from the file on first use after a start (EngineHost.Reset) or a new folder.
        static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static void SetString(string key, string value) => Data[key] = value;
        public static string GetString(string key) => Data.TryGetValue(key, out string value) ? value : "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));

        // Empties the file too, so a restart does not bring the keys back.
        public static void DeleteAll() { Data.Clear(); Save(); }

        internal static void Unload() => data = null;
    }
}
