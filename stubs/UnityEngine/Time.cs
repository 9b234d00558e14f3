// Stands in for the Unity engine's Time: fixed frames of 0.02 s of game time, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
    }
}
