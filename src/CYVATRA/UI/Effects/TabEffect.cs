/*
 * Plays a particle burst where the user taps the screen. While enabled, it listens to the gesture
 * recognizer's tap event. On each tap it moves itself to the tapped point as seen through uiCamera
 * and emits from the child emitter found in Start.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;

namespace CYVATRA.UI.Effects
{
    [AddComponentMenu("CYVATRA/UI/TabEffect")]
    public sealed class TabEffect : UIBase
    {
        [SerializeField]
        private Camera uiCamera;

        private ParticleEmitter emitter;

        private void Start()
        {
            // Stays null when no child emitter exists, in which case taps only move the object.
            emitter = GetComponentInChildren<ParticleEmitter>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            GestureRecognizer.onGestureTab += OnGestureTab;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            GestureRecognizer.onGestureTab -= OnGestureTab;
        }

        private void OnGestureTab(Vector3 screenPosition)
        {
            Vector3 oldWorldPosition = cachedTransform.position;

            cachedTransform.position = uiCamera.ScreenToWorldPoint(screenPosition);
            // Keeps the original z, so only the on-screen position follows the tap.
            cachedTransform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y, oldWorldPosition.z);

            if (emitter != null)
            {
                emitter.Emit();
            }
        }
    }
}
