/*
 * One trickset placement holds a prefab plus its position, rotation and scale, which default to
 * the origin, identity rotation and unit scale.
 */
using System;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    [Serializable]
    public class TricksetElement
    {
        public GameObject Prefab;

        public Vector3 Position = Vector3.zero;

        public Quaternion Rotation = Quaternion.identity;

        public Vector3 Scale = Vector3.one;
    }
}
