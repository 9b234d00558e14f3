// Stands in for the Unity engine's Application, RuntimePlatform, Debug and Handheld.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        static string dataPath;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        // A folder under the temp dir unless the host sets one; PlayerPrefs are read anew from the new folder.
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Path.GetTempPath(), "unity-stub-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; PlayerPrefs.Unload(); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Handheld
    {
        public static int vibrateCount; // vibrations since the last EngineHost.Reset
        public static void Vibrate() => vibrateCount++;
    }
}
