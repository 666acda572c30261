/*
 * A singleton finger hint shown over the UI. Both static Show overloads first call CancelAll,
 * activate the overlay, set a mirroring local scale for the chosen orientation and fade in either
 * the default or the pushing sprite. The first overload places the finger at the local origin and
 * can fade in a half-alpha mask. The second instead follows a GameObject each frame in Update,
 * shifted by an Offset. Hide either deactivates the overlay at once or fades both sprites out over
 * half a second through a coroutine. As a modal dialog it reports no transitions, no back-button
 * use and never pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.UI.Transition;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI {
    
    /// <summary>
    /// Static members go through Instance, and each returns without effect when no instance exists.
    /// </summary>
    public sealed class UIFingerOverlay : MonoBehaviourSingleton<UIFingerOverlay>, IModalDialog {

        // Public members

        public enum FingerAnimation { Default = 0, Pushing = 1 }
        /// <summary>
        /// Orientation is applied only as the signs of the local scale: Left mirrors x and Top
        /// mirrors y.
        /// </summary>
        public enum Orientation { BottomRight = 0, BottomLeft = 1, TopRight = 2, TopLeft = 3 }
        public enum Offset { None = 0, Right = 1, Left = 2, Top = 3, Bottom = 4 }

        /// <summary>
        /// Show switches sprites only when both animation sprites are assigned.
        /// </summary>
        public UISprite defaultAnimation;
        public UISprite pushingAnimation;
        public UISprite maskSprite;

        // Private variables

        private GoTween			defaultTweenAlpha;
        /// <summary>
        /// Tween handles are kept so CancelAll can destroy them before a new Show or Hide.
        /// </summary>
        private GoTween			pushingTweenAlpha;
        private GoTween			maskTweenColor;
        private Coroutine		waitAndHideCoroutine;

        /// <summary>
        /// Magnitude of the local scale; the orientation only changes its signs.
        /// </summary>
        private const float SCALE = 1.0f;

        // Target
        private GameObject		target;
        /// <summary>
        /// First UIWidget on the target or its children; Update reads its scale for the offset and
        /// skips the offset when it is null.
        /// </summary>
        private UIWidget		targetWidget;
        private Offset			targetWidgetOffset;

        // Events

        public event Action<IWindow> OnActivationCompleted;
        public event Action<IWindow> OnDeactivationCompleted;
        
        // Properties

        public AbstractTransition[] Transitions {
			// Returns a new empty array on each call, so no transitions are played for this
			// dialog.
			get { return new AbstractTransition[0]; }
		}

        /// <summary>
        /// True only while inactive, so during the fade-out of WaitAndHide this is still false.
        /// </summary>
        public bool IsHiding {
			get { return !gameObject.IsActive(); }
		}

        public bool IsActive {
			get { return gameObject.IsActive(); }
		}

        /// <summary>
        /// Reports that the back button isn't used.
        /// </summary>
        public bool UseBackButton {
			get { return false; }
		}

        public UnityEngine.Object Object {
			get { return gameObject; }
		}

		public bool IsPending {
			get { return false; }
		}

		public string Name {
			get { return name; }
		}

        // Methods
        public static void Show(Orientation orientation, FingerAnimation fingerAnimation, bool showMask = false) {

			// Check instance
			if (Instance) {

				// Cancel all
				Instance.CancelAll();
                
                // Show root
                NGUITools.SetActive(Instance.gameObject, true);

                // Switch orientation
                switch (orientation) {
					// BottomRight keeps (1, 1, 1); BottomLeft gives (-1, 1, 1), TopLeft (-1, -1,
					// 1) and TopRight (1, -1, 1).
					case Orientation.BottomLeft:
                        Instance.cachedTransform.localScale = new Vector3(-SCALE, SCALE, SCALE);
                        break;
					case Orientation.BottomRight:
                        Instance.cachedTransform.localScale = new Vector3(SCALE, SCALE, SCALE);
                        break;
					case Orientation.TopLeft:
						Instance.cachedTransform.localScale = new Vector3(-SCALE, -SCALE, SCALE);
                        break;
					case Orientation.TopRight:
						Instance.cachedTransform.localScale = new Vector3(SCALE, -SCALE, SCALE);
                        break;
				}
                
                // Clearing target stops Update from moving the overlay, so it stays at the local
                // origin.
                Instance.cachedTransform.localPosition = Vector3.zero;
                Instance.targetWidget = null;
                Instance.targetWidgetOffset = Offset.None;
                Instance.target = null;
				
				// Switch animation
				if (Instance.pushingAnimation && Instance.defaultAnimation) {
					// Only the selected sprite stays active, and it fades from alpha 0 to 1 over
					// 0.5 seconds.
					switch (fingerAnimation) {
						case FingerAnimation.Default:
							NGUITools.SetActive(Instance.defaultAnimation.gameObject, true);
                            NGUITools.SetActive(Instance.pushingAnimation.gameObject, false);
                            Instance.defaultTweenAlpha = TweenWidgetAlpha(Instance.defaultAnimation, 0.0f, 1.0f, 0.5f);
                            break;
						case FingerAnimation.Pushing:
							NGUITools.SetActive(Instance.defaultAnimation.gameObject, false);
                            NGUITools.SetActive(Instance.pushingAnimation.gameObject, true);
                            Instance.pushingTweenAlpha = TweenWidgetAlpha(Instance.pushingAnimation, 0.0f, 1.0f, 0.5f);
                            break;
                    }
                }

                // Check mask
				if (Instance.maskSprite) {
                    // The mask is shown only on request, and then it fades to half alpha, not
                    // full.
                    NGUITools.SetActive(Instance.maskSprite.gameObject, showMask);
                    if (showMask) {
                        Instance.maskTweenColor = TweenWidgetAlpha(Instance.maskSprite, 0.0f, 0.5f, 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when go is null; otherwise the target set at the end makes Update track it
        /// from the next frame.
        /// </summary>
        public static void Show(GameObject go, Offset offset, Orientation orientation, FingerAnimation fingerAnimation) {

            // Check instance
            if (Instance && go) {

				// Cancel all
				Instance.CancelAll();
                
                // Show root
                NGUITools.SetActive(Instance.gameObject, true);

				// Switch orientation
				switch (orientation) {
					case Orientation.BottomLeft:
                        Instance.cachedTransform.localScale = new Vector3(-SCALE, SCALE, SCALE);
                        break;
					case Orientation.BottomRight:
                        Instance.cachedTransform.localScale = new Vector3(SCALE, SCALE, SCALE);
                        break;
					case Orientation.TopLeft:
						Instance.cachedTransform.localScale = new Vector3(-SCALE, -SCALE, SCALE);
                        break;
					case Orientation.TopRight:
						Instance.cachedTransform.localScale = new Vector3(SCALE, -SCALE, SCALE);
                        break;
				}

                Instance.cachedTransform.localPosition = Vector3.zero;
                // Null when go has no UIWidget on itself or its children; the finger then sits on
                // go's position with no offset.
                Instance.targetWidget = go.GetComponentInChildren<UIWidget>();
                Instance.targetWidgetOffset = offset;

				// Switch animation
				if (Instance.pushingAnimation && Instance.defaultAnimation) {
					switch (fingerAnimation) {
						case FingerAnimation.Default:
							NGUITools.SetActive(Instance.defaultAnimation.gameObject, true);
                            NGUITools.SetActive(Instance.pushingAnimation.gameObject, false);
                            Instance.defaultTweenAlpha = TweenWidgetAlpha(Instance.defaultAnimation, 0.0f, 1.0f, 0.5f);
                            break;
						case FingerAnimation.Pushing:
							NGUITools.SetActive(Instance.defaultAnimation.gameObject, false);
                            NGUITools.SetActive(Instance.pushingAnimation.gameObject, true);
                            Instance.pushingTweenAlpha = TweenWidgetAlpha(Instance.pushingAnimation, 0.0f, 1.0f, 0.5f);
                            break;
                    }
                }
				
				// This variant shows no mask
				if (Instance.maskSprite) {
					// The mask stays hidden in this overload, even if a previous Show turned it
					// on.
					NGUITools.SetActive(Instance.maskSprite.gameObject, false);
				}

				// Cache target
				Instance.target = go;
            }
        }

        /// <summary>
        /// No effect when the overlay is already inactive. CancelAll runs first, so a second Hide
        /// replaces a running fade-out rather than adding another.
        /// </summary>
        public static void Hide(bool immediately = false) {
            if (Instance && Instance.gameObject.IsActive()) {
				
				// Cancel all
				Instance.CancelAll();

				if (!immediately) {
                    // Keeping the handle lets a later Show kill this coroutine, so it can't
                    // deactivate the newly shown finger.
                    Instance.waitAndHideCoroutine = Coroutine.Create(Instance.WaitAndHide());
                } else {
                    NGUITools.SetActive(Instance.gameObject, false);
                }
            }
        }

        /// <summary>
        /// Both sprites fade from their current alpha, whichever one is shown; the 0.5-second wait
        /// matches the fade before the overlay is deactivated and the target cleared.
        /// </summary>
        private IEnumerator WaitAndHide() {

            // Fade out all animations
			Instance.pushingTweenAlpha = TweenWidgetAlpha(pushingAnimation, pushingAnimation.alpha, 0.0f, 0.5f);
			Instance.defaultTweenAlpha = TweenWidgetAlpha(defaultAnimation, defaultAnimation.alpha, 0.0f, 0.5f);

            // Handle delay
            yield return new WaitForSeconds(0.5f);

            // Disable finger
            NGUITools.SetActive(Instance.gameObject, false);

            // Reset target
            Instance.target = null;
			Instance.targetWidget = null;
			Instance.targetWidgetOffset = Offset.None;
        }

		/// <summary>
		/// Alpha is set to the start value at once, then Go tweens the property named "alpha" to
		/// the end value over the given seconds.
		/// </summary>
		private static GoTween TweenWidgetAlpha(UIWidget widget, float from, float to, float time, Action onComplete = null) {
			widget.alpha = from;
			return Go.to(widget, time, new GoTweenConfig()
				.floatProp("alpha", to)
				.onComplete((goTween) => {
					if (onComplete != null) {
						onComplete();
					}
				})
			);
		}

        /// <summary>
        /// Destroys the three tweens and stops a pending WaitAndHide, so none of them acts on the
        /// next state.
        /// </summary>
        private void CancelAll() {
			if (pushingTweenAlpha != null) {
				pushingTweenAlpha.destroy();
			}
			if (defaultTweenAlpha != null) {
				defaultTweenAlpha.destroy();
			}
			if (maskTweenColor != null) {
				maskTweenColor.destroy();
			}
			if (waitAndHideCoroutine != null) {
				waitAndHideCoroutine.KillCoroutine();
				waitAndHideCoroutine = null;
			}
        }

        // Awake is called when the script instance is being loaded.
        protected override void OnAwake() {
            
            // Base implementation
            base.OnAwake();
            
            // Set all inactive by default
            NGUITools.SetActive(gameObject, false);
        }

        /// <summary>
        /// Each frame copies the target's world x and y, keeping z, then shifts the local position
        /// by half the widget's local scale on one axis. Because the world position is set again
        /// first, the shift doesn't build up across frames.
        /// </summary>
        private void Update() {
            if (target) {
                Vector3 pos = Instance.cachedTransform.position;
                pos.x = target.transform.position.x;
                pos.y = target.transform.position.y;
                Instance.cachedTransform.position = pos;

                float localOffsetX = 0;
                float localOffsetY = 0;
                if (targetWidget) {
                    switch (targetWidgetOffset) {
                        // E.g. a widget with local scale x 200 and Offset.Right moves the finger
                        // 100 units in local x; Top subtracts half the y scale and Bottom adds it.
                        case Offset.Right:
                            localOffsetX = targetWidget.transform.localScale.x * 0.5f;
                            break;
                        case Offset.Left:
                            localOffsetX = -targetWidget.transform.localScale.x * 0.5f;
                            break;
                        case Offset.Top:
                            localOffsetY = -targetWidget.transform.localScale.y * 0.5f;
                            break;
                        case Offset.Bottom:
                            localOffsetY = targetWidget.transform.localScale.y * 0.5f;
                            break;
                    }
                }
                Instance.cachedTransform.localPosition = new Vector3(
                    Instance.cachedTransform.localPosition.x + localOffsetX, 
                    Instance.cachedTransform.localPosition.y + localOffsetY, 
                    Instance.cachedTransform.localPosition.z);
            }
        }
        
        // Implement iModalDialog

        public void SetInteractable(bool interactable) { }

        // Gets called from outside to reset dialog.
        public void DoReset() { }
	}
}
