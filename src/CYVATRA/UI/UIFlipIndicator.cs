/*
 * A flip indicator that, when enabled, finds the NGUI camera for its layer, builds a circular
 * gesture shape, links its ring, sends a FlipIndicatorAwakeEvent and starts unlocked.
 * UpdateDirection places the ring on a circle of the given radius around the center. Lock and
 * Unlock set isLocked and raise the matching event.
 */
using System;
using CYVATRA.Events;
using UnityEngine;
using elbeRo.General;
using elbeRo.EventSystems;
using elbeRo.Singleton;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI {
    [AddComponentMenu("CYVATRA/UI/UIFlipIndicator")]
    public sealed class UIFlipIndicator : UIVisibility {

        public delegate void Delegate();

        // Properties
        public bool isLocked { get; private set; }
        public Camera uiCamera { get; private set; }

        // Events
        public event Delegate OnLocked;
        public event Delegate OnUnlocked;

        // Serialized fields
        [SerializeField] private UIFlipIndicatorRing ring;
        /// <summary>
        /// Shared by the gesture circle and the ring's distance from the center.
        /// </summary>
        [SerializeField] private float radius = 200.0f;

        // Methods
        protected override void OnEnable() {

            // assign uiCamera
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

            // create circle shaped gesture
            GestureShapeRenderer gestures = GetComponentInChildren<GestureShapeRenderer>();
            gestures.CreateGesture(new GestureShapeCircle(20, radius));

            // sync ring to this indicator
            ring.indicator = this;

            // Send event
            AbstractSingleton<EventSystem>.Instance.SendEvent<FlipIndicatorAwakeEvent>(null);

            // Base implementation
            base.OnEnable();

            // unlocked by default
            isLocked = false;
        }

        /// <summary>
        /// Only the direction counts: (3, 4, 0) normalizes to (0.6, 0.8, 0), and with radius 200
        /// the ring lands at (120, 160, 0); z is dropped.
        /// </summary>
        public void UpdateDirection(Vector3 dir) {
            dir.Normalize();
            ring.cachedTransform.localPosition = new Vector3(dir.x, dir.y, 0) * radius;
        }

        public void Lock() {
            isLocked = true;
            // Events are raised only when there are subscribers.
            if (OnLocked != null) {
                OnLocked();
            }
        }

        public void Unlock() {
            isLocked = false;
            if (OnUnlocked != null) {
                OnUnlocked();
            }
        }
    }
}
