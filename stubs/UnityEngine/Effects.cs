// Stands in for the Unity engine's TrailRenderer and ParticleSystem.
namespace UnityEngine
{
    // Keeps no points, so Clear has nothing to drop.
    public class TrailRenderer : Component
    {
        public void Clear() { }
    }

    // Plays once for `duration` seconds of game time from its creation or its last activation.
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startTime = Time.time;

        void OnEnable() { startTime = Time.time; }

        public bool isStopped => Time.time - startTime >= duration;
    }
}
