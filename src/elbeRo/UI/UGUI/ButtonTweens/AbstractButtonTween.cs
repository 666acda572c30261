/*
 * Connects a button tweener to pointer events from UGUIEventListener. The trigger chooses which
 * event plays the tween forwards, and its paired event plays it backwards: down pairs with up,
 * enter with exit. A click only plays the tween forwards. Handlers are attached in Awake and
 * detached when the object returns to the pool.
 */
using elbeRo.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI.ButtonTweens
{
    [AddComponentMenu("")]
    public abstract class AbstractButtonTween : elbeRo.UI.ButtonTweens.AbstractButtonTweener
    {
        #region Inspector

        [SerializeField] protected EventTriggerType trigger = EventTriggerType.PointerDown;

        #endregion

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            // Removing every handler first leaves each one subscribed at most once, whatever was
            // attached before. Removing a handler that is not attached does nothing.
            var listener = UGUIEventListener.Get(gameObject);
            listener.onPointerClick -= HandleClick;
            listener.onPointerDown -= HandlePointerDown;
            listener.onPointerUp -= HandlePointerUp;
            listener.onPointerEnter -= HandlePointerEnter;
            listener.onPointerExit -= HandlePointerExit;

            switch (trigger)
            {
                case EventTriggerType.PointerClick:
                    listener.onPointerClick += HandleClick;
                    break;
                // Both the down and up triggers listen to both events, and the handlers compare
                // against trigger to decide the direction.
                case EventTriggerType.PointerDown:
                    listener.onPointerUp += HandlePointerUp;
                    listener.onPointerDown += HandlePointerDown;
                    break;
                case EventTriggerType.PointerUp:
                    listener.onPointerUp += HandlePointerUp;
                    listener.onPointerDown += HandlePointerDown;
                    break;
                case EventTriggerType.PointerEnter:
                    listener.onPointerEnter += HandlePointerEnter;
                    listener.onPointerExit += HandlePointerExit;
                    break;
                case EventTriggerType.PointerExit:
                    listener.onPointerEnter += HandlePointerEnter;
                    listener.onPointerExit += HandlePointerExit;
                    break;
            }
        }

        private void HandlePress(bool pressed)
        {
            if (pressed)
            {
                StartTween();
            }
            else
            {
                StopTween();
            }
        }

        private void HandleHover(bool hovered)
        {
            if (hovered)
            {
                StartTween();
            }
            else
            {
                StopTween();
            }
        }

        /// <summary>
        /// With trigger PointerDown, pointer down passes true and starts the tween, and pointer up
        /// passes false and reverses it. With trigger PointerUp the roles swap: pressing reverses
        /// and releasing plays forwards.
        /// </summary>
        private void HandlePointerDown(GameObject go)
        {
            HandlePress(trigger == EventTriggerType.PointerDown);
        }

        private void HandlePointerUp(GameObject go)
        {
            HandlePress(trigger == EventTriggerType.PointerUp);
        }

        /// <summary>
        /// Enter and exit follow the same pattern through HandleHover.
        /// </summary>
        private void HandlePointerEnter(GameObject go)
        {
            HandleHover(trigger == EventTriggerType.PointerEnter);
        }

        private void HandlePointerExit(GameObject go)
        {
            HandleHover(trigger == EventTriggerType.PointerExit);
        }

        private void HandleClick(GameObject go)
        {
            StartTween();
        }

        protected override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            var listener = UGUIEventListener.Get(gameObject);
            listener.onPointerClick -= HandleClick;
            listener.onPointerDown -= HandlePointerDown;
            listener.onPointerUp -= HandlePointerUp;
            listener.onPointerEnter -= HandlePointerEnter;
            listener.onPointerExit -= HandlePointerExit;
        }
    }
}
