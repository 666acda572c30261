using System;
using UnityEngine;

namespace CYVATRA.Game.Dolphin
{
    /// <summary>
    /// Slow motion: eases Time.timeScale to a new value with a GoKit tween; a new call replaces a
    /// running one. The physics step follows the time scale.
    /// </summary>
    public static class TimeManager
    {
        /// <summary>
        /// The tween's target: Time.timeScale as an instance property.
        /// </summary>
        private sealed class TimeScale
        {
            public float timeScale
            {
                get { return Time.timeScale; }
                set
                {
                    Time.timeScale = value;
                    Time.fixedDeltaTime = fixedDeltaTime * value;
                }
            }
        }

        private static readonly TimeScale target = new TimeScale();
        private static readonly float fixedDeltaTime = Time.fixedDeltaTime;

        /// <summary>
        /// With unscaled true the change takes duration seconds of real time, else of game time.
        /// onStarted and onCompleted run when the change begins and ends.
        /// </summary>
        public static void SetTimeScale(float timeScale, Action onStarted = null, Action onCompleted = null, bool unscaled = true, float duration = 1f, GoEaseType ease = GoEaseType.Linear)
        {
            Go.killAllTweensWithTarget(target);
            if (onStarted != null)
            {
                onStarted();
            }
            if (duration <= 0f)
            {
                target.timeScale = timeScale;
                if (onCompleted != null)
                {
                    onCompleted();
                }
                return;
            }
            Go.to(target, duration, new GoTweenConfig()
                .floatProp("timeScale", timeScale)
                .setEaseType(ease)
                .setUpdateType(unscaled ? GoUpdateType.TimeScaleIndependentUpdate : GoUpdateType.Update)
                .onComplete(t =>
                {
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                }));
        }
    }
}
