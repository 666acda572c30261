/*
 * Two NGUI components. One deactivates a named menu when clicked. The other scrolls a credits
 * object upward with a linear Go tween. Awake records a start point and an end point raised by
 * half the collider's height, and OnEnable starts the scroll after startDelay. Pressing the object
 * stops the scroll and releasing resumes it after restartDelay; on reaching the end it jumps back
 * to the start and loops. Disabling stops the tween and restores the start position.
 */
using UnityEngine;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.UI.Window;

namespace CYVATRA.UI {
    /// <summary>
    /// NGUI calls OnClick on this object, which hands the serialized menu name to MenuManager.
    /// </summary>
    [AddComponentMenu("CYVATRA/UI/UIDeactivateMenuButton")]
    public sealed class UIDeactivateMenuButton : elbeRo.Legacy.NGUIExtensions.UI.UIBase {

        // Serialized fields

        [SerializeField] private string Menu;
        
        // Methods
        
        private void OnClick() {
            MenuManager.Instance.DeactivateMenu(Menu);
        }
    }

    public sealed class UICreditsScreen : elbeRo.Legacy.NGUIExtensions.UI.UIBase {
        
        // Serialized fields
        
        [SerializeField] private GameObject dragTarget;
        [SerializeField] private float speed = 1.0f;
        [SerializeField] private float startDelay = 1.0f;
        [SerializeField] private float restartDelay = 1.0f;
        
        // Private variables

        private Vector3 startPosition;
        private Vector3 endPosition;
        private GoTween tween;

        // Methods

        protected override void Awake() {

            // Base implementation
            base.Awake();

            // Without a Collider the press listener isn't added, and both positions stay at their
            // zero default.
            if (dragTarget && dragTarget.GetComponent<Collider>()) {
                UIEventListener.Get(dragTarget).onPress += HandlePressed;
                startPosition = dragTarget.transform.position;
                endPosition = startPosition;
                // Bounds extents are half the size, so the end lies half the collider's height
                // above the start in world y.
                endPosition.y += dragTarget.GetComponent<Collider>().bounds.extents.y;
            }
        }

        protected override void OnEnable() {

            // Base implementation
            base.OnEnable();

            // start scrolling
            StartScrolling(startDelay); 
        }

        protected override void OnDisable() {
            
            // Base implementation
            base.OnDisable();

            if (!CachedMonoBehaviour.IsApplicationShuttingDown && dragTarget) {

                // stop scrolling
                StopScrolling();
                
                // Reset start position
                dragTarget.transform.position = startPosition;
            }
        }

        private void HandlePressed(GameObject go, bool pressed) {

            if (pressed) {
                // stop scrolling
                StopScrolling();
            } else {
                // start scrolling
                StartScrolling(restartDelay); 
            }
        }

        private void StartScrolling(float delay) {
            if (dragTarget) {
                // The duration is the remaining distance divided by speed, so the scroll speed
                // stays the same after a restart midway; e.g. 300 units left at speed 50 gives 6
                // seconds.
                float time = Vector3.Distance(dragTarget.transform.position, endPosition) / speed;
                tween = Go.to(dragTarget.transform, time, new GoTweenConfig()
                    .position(endPosition)
                    .setDelay(delay)
                    .setEaseType(GoEaseType.Linear)
                    .onComplete((goTween) => {

                        // Restart scrolling
                        StopScrolling();
                        // StopScrolling drops the finished tween before the jump back, and the
                        // loop then restarts with no delay.
                        dragTarget.transform.position = startPosition;
                        StartScrolling(0.0f);
                    })
                );
            }
        }

        private void StopScrolling() {
            if (tween != null) {
                tween.destroy();
                tween = null;
            }
        }
    }
}
