// Stand-in for Unity's AudioSource and AudioClip: nothing is heard. A source keeps its settings and
// its play state: isPlaying is true from Play until Stop or Pause while it has a clip, and a clip of
// known length that does not loop ends once that length (at the source's pitch) has passed in Time.time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples;
        public int frequency = 44100;

        /// <summary>Seconds: samples over frequency.</summary>
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        private bool playing;
        private float offset, startedAt;

        private static float Now { get { return Time.time; } }

        private float Played { get { return offset + (playing ? (Now - startedAt) * Mathf.Abs(pitch) : 0f); } }

        private float ClipLength { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying { get { return playing && clip != null && (loop || ClipLength <= 0f || Played < ClipLength); } }

        /// <summary>The play position in seconds within the clip.</summary>
        public float time
        {
            get
            {
                float t = Mathf.Max(0f, Played), len = ClipLength;
                return len <= 0f ? t : loop ? t % len : Mathf.Min(t, len);
            }
            set { offset = value; startedAt = Now; }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            offset = 0f;
            startedAt = Now + delay;
        }

        /// <summary>A one-shot layers over the source without changing its state.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        public void Stop() { playing = false; offset = 0f; }

        public void Pause()
        {
            if (!playing) return;
            offset = Played;
            playing = false;
        }
    }
}
