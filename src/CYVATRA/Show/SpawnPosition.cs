/*
 * Pairs a transform with a left or right side, serializable so Unity can store it in serialized
 * fields.
 */
using UnityEngine;

namespace CYVATRA.Show
{
    public enum Side
    {
        Left,
        Right
    }


    [System.Serializable]
    public struct SpawnPosition
    {
        public Side side;
        public Transform transform;
    }
}
