/*
 * Drives one letterbox bar that slides vertically between its local origin (hidden) and a target
 * offset. It registers with MovieBars in Awake and unregisters on destroy. Awake also deactivates
 * the object and disables the parent UIPanel; FadeIn and Show enable both again, and FadeOut
 * slides back to the origin and then disables the panel. Tweens run at constant speed and are
 * killed on disable and when a level load starts, which also snaps the bar to the origin.
 * IsVisible needs both an active object and an enabled panel.
 */
namespace CYVATRA.UI
{
    using elbeRo.General;
    using elbeRo.Legacy.NGUIExtensions.UI;
    using elbeRo.Utilities;
    using System;

    using UnityEngine;

    [AddComponentMenu("EvdaTia/UI/MovieBar")]
    public class MovieBar : UIBase
    {
        /// <summary>
        /// Local Y offset of the shown position; in full mode only its sign is used, to choose up
        /// or down.
        /// </summary>
        public float target;
        private UIPanel panel;
        /// <summary>
        /// Movement in local units per second, used as the divisor for tween durations.
        /// </summary>
        public float speed = 1f;

        protected override void Awake()
        {
            base.Awake();
            MovieBars.Add(this);
            NGUITools.SetActive(base.gameObject, false);
            // The nearest UIPanel on this object or a parent; when there is none, the panel
            // toggling is skipped.
            this.panel = base.gameObject.GetComponentInParent<UIPanel>();
            if (this.panel)
            {
                this.panel.enabled = false;
            }
        }

        private void HandleOnStartLoadLevel(string levelName)
        {
            if (!CachedMonoBehaviour.IsApplicationShuttingDown)
            {
                // On a level load the bar stops and snaps to its hidden position rather than keep
                // tweening across the load.
                Go.killAllTweensWithTarget(base.cachedTransform);
                base.cachedTransform.localPosition = Vector3.zero;
            }
        }

        public void FadeIn(bool full = false, Action<MovieBar, object> onFinished = null, object param = null)
        {
            try
            {
                if (this.panel)
                {
                    this.panel.enabled = true;
                }
                NGUITools.SetActive(base.gameObject, true);
                // Full mode targets half of the root's active height in the target's direction:
                // activeHeight 720 and target -60 give y = -360, otherwise y = -60.
                Vector3 targetPosition = Vector3.up * (!full ? this.target : (UIBase.Root.activeHeight * 0.5f * Mathf.Sign(this.target)));
                float distance = Vector3.Distance(targetPosition, base.cachedTransform.localPosition);
                // Duration is distance over speed, so movement speed stays constant. Zero distance
                // gives zero time: no tween runs, and onFinished fires on the next frame.
                float time = distance / this.speed;
                if (time > 0f)
                {
                    // Existing tweens are killed first, so a running FadeOut does not compete with
                    // this one.
                    Go.killAllTweensWithTarget(base.cachedTransform);
                    Go.to(base.cachedTransform, time, new GoTweenConfig().localPosition(targetPosition, false).onComplete(delegate (AbstractGoTween goTween) {
                        if (onFinished != null)
                        {
                            onFinished(this, param);
                        }
                    }));
                }
                else if (onFinished != null)
                {
                    base.StartCoroutine(this.FinishNextFrame(onFinished, param));
                }
            }
            catch (DivideByZeroException exception)
            {
                MonoBehaviour.print(exception.Message);
            }
        }

        /// <summary>
        /// Defers the callback one frame, so a bar already in place still reports completion after
        /// FadeIn returns, as a tween would.
        /// </summary>
        private System.Collections.IEnumerator FinishNextFrame(Action<MovieBar, object> onFinished, object param)
        {
            yield return null;
            onFinished(this, param);
        }

        public void FadeOut(Action<MovieBar, object> onFinished = null, object param = null)
        {
            try
            {
                float distance = Vector3.Distance(Vector3.zero, base.cachedTransform.localPosition);
                float time = distance / this.speed;
                // A bar already at the origin starts no tween and never calls onFinished, so
                // MovieBars waits only on bars that report visible.
                if (time > 0f)
                {
                    NGUITools.SetActive(base.gameObject, true);
                    Go.killAllTweensWithTarget(base.cachedTransform);
                    Go.to(base.cachedTransform, time, new GoTweenConfig().localPosition(Vector3.zero, false).onComplete(delegate (AbstractGoTween goTween) {
                        if (onFinished != null)
                        {
                            onFinished(this, param);
                        }
                        // The panel is disabled only after the bar reaches the origin, so
                        // IsVisible stays true throughout the slide.
                        if (this.panel)
                        {
                            this.panel.enabled = false;
                        }
                    }));
                }
            }
            catch (DivideByZeroException exception)
            {
                MonoBehaviour.print(exception.Message);
            }
        }

        /// <summary>
        /// Hides at once: stops tweens, snaps to the origin and deactivates the object, leaving the
        /// panel's state as it was.
        /// </summary>
        public void Hide()
        {
            Go.killAllTweensWithTarget(base.cachedTransform);
            base.cachedTransform.localPosition = Vector3.zero;
            NGUITools.SetActive(base.gameObject, false);
        }

        public void OnDestroy()
        {
            MovieBars.Remove(this);
        }

        protected override void OnDisable()
        {
            // Unsubscribed here and subscribed in OnEnable, so only enabled bars react to level
            // loads.
            SceneUtility.OnStartLoadLevel -= new Action<string>(this.HandleOnStartLoadLevel);
            Go.killAllTweensWithTarget(base.cachedTransform);
            base.OnDisable();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SceneUtility.OnStartLoadLevel += new Action<string>(this.HandleOnStartLoadLevel);
        }

        public void Show(bool full = false)
        {
            NGUITools.SetActive(base.gameObject, true);
            if (this.panel)
            {
                this.panel.enabled = true;
            }
            Go.killAllTweensWithTarget(base.cachedTransform);
            // Jumps without a tween; full mode here uses half of Screen.height in the target's
            // direction.
            base.cachedTransform.localPosition = (Vector3.up * (!full ? this.target : (Screen.height * 0.5f * Mathf.Sign(this.target))));
        }

        public bool IsVisible =>
            (base.cachedGameObject.activeInHierarchy && this.panel.enabled);
    }
}
