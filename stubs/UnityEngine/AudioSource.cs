// Stands in for the Unity engine's AudioSource: keeps its settings and whether it plays (no sound is made).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        bool playing;

        // Starts when switched on, if playOnAwake is set.
        void OnEnable() { if (playOnAwake) playing = true; }

        // Plays once started; one without a clip, switched off or on an inactive object does not.
        public bool isPlaying => playing && clip != null && enabled && gameObject.activeInHierarchy;

        public void Play() { playing = true; }
    }
}
