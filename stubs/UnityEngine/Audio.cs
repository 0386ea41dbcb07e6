// Stand-in for Unity: AudioSource, AudioClip and AudioRolloffMode. Nothing is heard; a source
// counts as playing for its clip's length (in unscaled time, at its pitch).
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        internal float length { get; private set; } = 1f;

        // Host-facing: Unity loads clips from assets; here a name and a length in seconds.
        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float clipLeft;      // seconds left of clip
        [System.NonSerialized] float oneShotLeft;   // seconds left of the longest one-shot

        public bool isPlaying { get { return playing && (loop || clipLeft > 0f) || oneShotLeft > 0f; } }

        public void Play()
        {
            playing = clip != null;
            clipLeft = clip != null ? clip.length : 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) oneShotLeft = Mathf.Max(oneShotLeft, clip.length);
        }

        public void Stop()
        {
            playing = false;
            clipLeft = 0f;
        }

        internal override void EngineAwake()
        {
            base.EngineAwake();
            if (playOnAwake && clip != null) Play();
        }

        internal override void EngineUpdate()
        {
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            clipLeft -= dt;
            oneShotLeft -= dt;
            if (playing && !loop && clipLeft <= 0f) playing = false;
        }
    }
}
