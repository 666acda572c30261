// Stand-in for Unity's Animator: no state machine runs. It keeps the parameters it is given
// (bools, triggers) and the state last set with Play; GetCurrentAnimatorStateInfo reports that state,
// its time since Play, and a length of one second (there are no clips to measure).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, KeyValuePair<int, float>> states = new Dictionary<int, KeyValuePair<int, float>>();

        /// <summary>A stable hash of the name (FNV-1a), the same in every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { triggers.Add(id); }

        /// <summary>Makes stateName the current state of the layer (-1: layer 0).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            states[layer < 0 ? 0 : layer] = new KeyValuePair<int, float>(StringToHash(stateName), Time.time - normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            KeyValuePair<int, float> state;
            if (!states.TryGetValue(layerIndex, out state)) return new AnimatorStateInfo(0, 0f);
            return new AnimatorStateInfo(state.Key, Time.time - state.Value);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int hash;
        private readonly float time;

        public AnimatorStateInfo(int hash, float time)
        {
            this.hash = hash;
            this.time = time;
        }

        public bool IsName(string name) { return hash != 0 && hash == Animator.StringToHash(name); }
        public float length { get { return 1f; } }
    }
}
