using System;
using System.Collections;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.Effects
{
    /// <summary>
    /// A short scale pulse to draw the eye to a label or container.
    /// </summary>
    public static class WobbleExtension
    {
        /// <summary>
        /// Scales the transform up by the strength (per axis) and back to its scale over the time,
        /// then calls onComplete.
        /// </summary>
        public static Coroutine WobbleOnce(this Transform transform, Vector3 strength, float time, Action onComplete = null)
        {
            return Coroutine.Create(Wobble(transform, strength, time, onComplete));
        }

        private static IEnumerator Wobble(Transform transform, Vector3 strength, float time, Action onComplete)
        {
            Vector3 scale = transform.localScale;
            for (float t = 0f; t < time && transform; t += Time.deltaTime)
            {
                transform.localScale = Vector3.Lerp(scale, Vector3.Scale(scale, strength), Mathf.Sin(Mathf.PI * t / time));
                yield return null;
            }

            if (transform)
            {
                transform.localScale = scale;
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
