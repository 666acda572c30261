/*
 * A popup that announces a text. Show swings the background from -120 to 0 degrees about z over
 * timeBackground, then scales the label up over timeText. When that finishes, a coroutine waits
 * time seconds, and Hide shrinks the label while the background, after a timeText delay, swings
 * out to 120 degrees. When that swing ends, the background is deactivated and the callback runs. A
 * counter makes sure only the latest Show hides the popup.
 */
using System.Collections;
using UnityEngine;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.UI.Transition;
using elbeRo.UI.Window;
using elbeRo.Legacy.NGUIExtensions.UI;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI {
    
    public sealed class UIGamePopup : UIBase {
        
        // Serialized fields
        
        [SerializeField] private GameObject	background;
        [SerializeField] private UILabel	label;
        /// <summary>
        /// Seconds the text stays fully shown before hiding starts.
        /// </summary>
        [SerializeField] private float		time;
        /// <summary>
        /// Duration of both background swings, and the delay before the label grows.
        /// </summary>
        [SerializeField] private float		timeBackground;
        /// <summary>
        /// Duration of the label scaling, and the delay before the background swings out.
        /// </summary>
        [SerializeField] private float		timeText;
        
        // Private variables

        private Vector3 labelScale;
        /// <summary>
        /// Incremented by each Show; a wait that finds a newer value skips its hide.
        /// </summary>
        private int showCount;

        // Method
        protected override void Awake() {

            // Base implementation
            base.Awake();

            if (label) {
                // Scale set in the editor, used as the end value of each label grow tween.
                labelScale = label.cachedTransform.localScale;
                label.text = string.Empty;
            }
        }

        protected override void OnEnable() {

            // Base implementation
            base.OnEnable();
            
            // Reset rotation
            if (background) {
                // The background starts hidden at -120 degrees, the angle each Show swings from.
                background.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -120.0f);
                NGUITools.SetActive(background, false);
            }
        }

        protected override void OnDisable() {
            // Tweens aren't killed while the application shuts down.
            if (!CachedMonoBehaviour.IsApplicationShuttingDown) {

                // Abort all tweens
                if (background) {
                    Go.killAllTweensWithTarget(background.transform);
                }
                if (label) {
                    Go.killAllTweensWithTarget(label.transform);
                }
            }

            // Base implementation
            base.OnDisable();
        }

        public void Show(string str, System.Action onCompleted) {

            // E.g. Show A gets id 1 and Show B gets id 2 before A's wait ends; A's coroutine sees
            // 1 != 2 and leaves the hide to B.
            int showId = ++showCount;
            
            if (background) {

                // Cancel tweens
                Go.killAllTweensWithTarget(background.transform);

                // Reset rotation
                background.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -120.0f);
                NGUITools.SetActive(background, true);

                // Start tween
                Go.to(background.transform, timeBackground, new GoTweenConfig()
                    .rotation(new Vector3(0.0f, 0.0f, 0.0f))
                    .setEaseType(GoEaseType.BackInOut)
                );
            }

            // Without a label no wait-and-hide is started, so the popup stays up and onCompleted
            // isn't called.
            if (label) {

                // Reset scale
                label.cachedTransform.localScale = Vector3.one * 0.0001f;

                // Set label
                label.text = str;

                // Cancel tween
                Go.killAllTweensWithTarget(label.transform);

                // Start tween
                Go.to(label.transform, timeText, new GoTweenConfig()
                    .scale(labelScale)
                    .setDelay(timeBackground)
                    .setEaseType(GoEaseType.BackOut)
                    .onComplete((goTween) => {
                        
                        // Handle delay                        
                        Coroutine.Create(WaitAndHide(onCompleted, showId));
                    })
                );
            }
        }

        /// <summary>
        /// Runs once the label has fully grown.
        /// </summary>
        private IEnumerator WaitAndHide(System.Action onCompleted, int showId) {
            
            // Handle delay                        
            yield return new WaitForSeconds(time);

            // Hide only if no newer Show has started
            if (showId == showCount)
                Hide(onCompleted);
        }

        /// <summary>
        /// The label shrinks over timeText while the background waits that same time, so the text
        /// is gone before the background swings out.
        /// </summary>
        private void Hide(System.Action onCompleted) {
            if (background) {
                
                // Cancel tweens
                Go.killAllTweensWithTarget(background.transform);

                // Start tween
                Go.to(background.transform, timeBackground, new GoTweenConfig()
                    .rotation(new Vector3(0.0f, 0.0f, 120.0f))
                    .setDelay(timeText)
                    .setEaseType(GoEaseType.BackInOut)
                    .onComplete((goTween) => {
                        // onCompleted is called only from here, so it runs only when a background
                        // is assigned.
                        OnCompletedHide(onCompleted);
                    })
                );
            }

            if (label) {

                // Cancel tween
                Go.killAllTweensWithTarget(label.transform);

                // Start tween
                Go.to(label.transform, timeText, new GoTweenConfig()
                    .scale(Vector3.one * 0.0001f)
                    .setEaseType(GoEaseType.BackIn)
                );
            }
        }

        private void OnCompletedHide(System.Action onCompleted) {
            if (background) {
                
                // Cancel tweens
                Go.killAllTweensWithTarget(background.transform);

                NGUITools.SetActive(background, false);
                // Left at 120 degrees; Show and OnEnable turn it back to -120 before the next
                // appearance.
                background.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 120.0f);
            }

            // On completed
            if (onCompleted != null)
                onCompleted();
        }
    }
}
