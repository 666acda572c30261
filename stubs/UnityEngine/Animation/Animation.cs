// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: nothing is posed. Each
// added clip gets a state whose time runs with Time.time while it is enabled (at its speed); a state
// that does not loop or clamp ends once its time passes the clip's length. Play stops the other states of the
// same blend mode (there are no layers); a queued cross-fade waits for the playing states to end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        private bool on;
        private float offset, since, rate = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float weight;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float length { get { return clip != null ? clip.length : 0f; } }

        public bool enabled
        {
            get { return on && !Ended; }
            set { if (value != on) { offset = RawTime; since = Time.time; on = value; } }
        }

        public float speed
        {
            get { return rate; }
            set { offset = RawTime; since = Time.time; rate = value; }
        }

        public float time
        {
            get { return RawTime; }
            set { offset = value; since = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        private float RawTime { get { return offset + (on ? (Time.time - since) * rate : 0f); } }

        private bool Ended
        {
            get
            {
                return length > 0f && RawTime >= length
                    && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever;
            }
        }

        public static implicit operator bool(AnimationState state) { return state != null; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        /// <summary>The default clip.</summary>
        public AnimationClip clip;
        public WrapMode wrapMode;

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        private readonly List<string> queued = new List<string>();

        /// <summary>Also starts the next queued state once none plays.</summary>
        public bool isPlaying
        {
            get
            {
                while (queued.Count > 0 && !states.Exists(s => s.enabled)) { string next = queued[0]; queued.RemoveAt(0); Play(next); }
                return states.Exists(s => s.enabled);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState other in states)
                if (other != state && (mode == PlayMode.StopAll || other.blendMode == state.blendMode)) other.enabled = false;
            if (wrapMode != WrapMode.Default && state.wrapMode == WrapMode.Default) state.wrapMode = wrapMode;
            state.enabled = false;
            state.time = 0f;
            state.weight = 1f;
            state.enabled = true;
            return true;
        }

        /// <summary>Without blending, a cross-fade is a Play.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
        }

        /// <summary>Without blending, the state plays at once when none plays, else once the playing ones have
        /// ended (seen the next time isPlaying is read).</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
        {
            AnimationState state = this[animation];
            if (state == null) return null;
            if (isPlaying) queued.Add(animation); else Play(animation);
            return state;
        }

        public void Stop()
        {
            queued.Clear();
            foreach (AnimationState state in states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}
