/*
 * Base tweener that binds start and stop of its tween to one NGUI input kind, chosen by the
 * trigger field. Awake subscribes the matching handlers on the object's UIEventListener. Press,
 * hover and drag-over each start on the entering edge and stop on the leaving edge, while click
 * only starts. Returning to the pool clears hover state and removes every handler.
 */
using UnityEngine;

namespace welviTix.NGUIExtensions.UI.ButtonTweens
{
    [AddComponentMenu("")]
    public abstract class AbstractUIButtonPressTween : AbstractUIButtonTweener
    {
        public enum Type
        {
            OnPress,
            OnHover,
            OnDragOver,
            OnClick,
        }

        [SerializeField]
        protected Type trigger;

        /// <summary>
        /// Tracks hover state so repeated hover events with the same value neither restart nor
        /// restop the tween.
        /// </summary>
        bool wasHovered = false;

        protected override void Awake()
        {
            base.Awake();

            // Every handler is removed before subscribing, so running Awake again cannot register
            // duplicates; removing an absent delegate has no effect.
            UIEventListener ueLis = UIEventListener.Get(gameObject);
            ueLis.onPress -= HandlePress;
            ueLis.onClick -= HandleClick;
            ueLis.onHover -= HandleHover;
            ueLis.onPress -= HandleHoverPress;
            ueLis.onDragOut -= HandleDragOut;
            ueLis.onDragOver -= HandleDragOver;

            // Only the selected trigger's handlers are attached, so changing trigger after Awake
            // has no effect until the handlers are rebound.
            switch (trigger)
            {
                case Type.OnPress:
                    ueLis.onPress += HandlePress;
                    break;
                case Type.OnClick:
                    ueLis.onClick += HandleClick;
                    break;
                case Type.OnHover:
                    ueLis.onHover += HandleHover;
                    // Hover also listens to press so a release with the pointer no longer over the
                    // object, such as after a touch, still stops the tween.
                    ueLis.onPress += HandleHoverPress;
                    break;
                case Type.OnDragOver:
                    ueLis.onDragOver += HandleDragOver;
                    ueLis.onDragOut += HandleDragOut;
                    break;
            }
        }

        void HandlePress(GameObject go, bool pressed)
        {
            if (pressed)
                StartTween();
            else
                StopTween();
        }

        /// <summary>
        /// Acts only on a real hover change, starting on enter and stopping on leave.
        /// </summary>
        void HandleHover(GameObject go, bool hover)
        {
            if (wasHovered != hover)
            {
                wasHovered = hover;
                if (hover)
                    StartTween();
                else
                    StopTween();
            }
        }

        /// <summary>
        /// Release while the object is still highlighted keeps the tween running, since hover-out
        /// will stop it later.
        /// </summary>
        void HandleHoverPress(GameObject go, bool pressed)
        {
            if (!pressed && !UICamera.IsHighlighted(go))
                StopTween();
        }

        void HandleClick(GameObject go)
        {
            StartTween();
        }

        void HandleDragOver(GameObject go)
        {
            StartTween();
        }

        void HandleDragOut(GameObject go)
        {
            StopTween();
        }

        /// <summary>
        /// Hover state is reset and all handlers are removed before the base pool handling, so a
        /// pooled object carries no old state or subscriptions.
        /// </summary>
        protected override void OnReturnedToPool()
        {
            wasHovered = false;

            UIEventListener ueLis = UIEventListener.Get(gameObject);
            ueLis.onPress -= HandlePress;
            ueLis.onClick -= HandleClick;
            ueLis.onHover -= HandleHover;
            ueLis.onPress -= HandleHoverPress;
            ueLis.onDragOut -= HandleDragOut;
            ueLis.onDragOver -= HandleDragOver;

            base.OnReturnedToPool();
        }
    }
}
