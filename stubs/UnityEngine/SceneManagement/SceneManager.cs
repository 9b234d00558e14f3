// Stands in for the Unity engine's SceneManager: scenes are the builds the host registered, loaded at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeName = "";

        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName))
            {
                Engine.Fail(new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered"));
                return;
            }
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = activeName };
    }
}
