// Stand-in for Unity's ParticleSystem (and the legacy ParticleEmitter): no particles are made. A
// system keeps its settings and play state: isPlaying is true from Play (or Simulate) until Stop;
// time runs with Time.time while it plays. Module structs read and write the system they came from.
namespace UnityEngine
{
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    public class ParticleSystem : Component
    {
        private bool playing;
        private float offset, since;

        private float rateOverDistanceMultiplierValue;
        private ParticleSystemScalingMode scalingModeValue = ParticleSystemScalingMode.Local;
        private float startSizeMultiplierValue = 1f;

        public float startLifetime = 5f;

        public bool isPlaying { get { return playing; } }

        public bool enableEmission = true;
        public float emissionRate = 10f;

        public float time
        {
            get { return offset + (playing ? Time.time - since : 0f); }
            set { offset = value; since = Time.time; }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.playing) { system.offset = 0f; system.since = Time.time; }
                system.playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.offset = 0f;
                system.playing = false;
            }
        }

        /// <summary>Removes the particles: there are none to remove.</summary>
        public void Clear(bool withChildren = true) { }

        /// <summary>Moves the system's time on by t (from zero when restart) and leaves it paused.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.offset = (restart ? 0f : system.time) + t;
                system.playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemScalingMode scalingMode
            {
                get { return system.scalingModeValue; }
                set { system.scalingModeValue = value; }
            }

            public float startSizeMultiplier
            {
                get { return system.startSizeMultiplierValue; }
                set { system.startSizeMultiplierValue = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverDistanceMultiplier
            {
                get { return system.rateOverDistanceMultiplierValue; }
                set { system.rateOverDistanceMultiplierValue = value; }
            }
        }
    }

    public class ParticleEmitter : Component
    {
        /// <summary>Emits a burst: nothing to show.</summary>
        public void Emit() { }
    }
}
