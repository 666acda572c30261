/*
 * Serializable settings that pair an animation clip with camera zoom, call delay, slow-motion
 * flag, score and dance type.
 */
using System;
using UnityEngine;

namespace CYVATRA.Game.Dolphin
{
    [Serializable]
    public class DolphinAnimation
    {
        public String name;
        public AnimationClip animation;
        public float cameraZoom = 2.0f;
        public float callDelay;
        public bool enableSlowMotion = true;
        public int score;
        public DanceType type;
    }
}
