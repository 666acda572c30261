/*
 * Drives an on-screen finger hint dialog in two modes. Show places the finger over a target
 * object, plays a tap trigger and can hide it after a time. ShowSwipe loops a spline tween from a
 * start point to an end point, with swipe start and release triggers. Both cancel any pending
 * timed hide before showing. Hide cancels the timer and any swipe before handing over to the base
 * dialog.
 */
using UnityEngine;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Extensions;
using elbeRo.General;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Tutorial.UI
{
    [AddComponentMenu("CYVATRA/Tutorial/UI/Tutorial Finger")]
    public sealed class UITutorialFinger : CYVATRA.UI.Dialogues.AbstractDialog<UITutorialFinger>
    {
        #region Member Fields

        [SerializeField, VerifyNotNull]
        private GameObject finger;
        private GameObject currentTarget;
        private Coroutine hideCoroutine;
        /// <summary>
        /// Fetches the Animator lazily in case it is used before OnAwake has cached it.
        /// </summary>
        private Animator FingerAnimator
        {
            get
            {
                if (fingerAnimator == null)
                    fingerAnimator = finger.GetComponent<Animator>();
                return fingerAnimator;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// A null target is stored and nothing else happens. Otherwise the target's world centre is
        /// projected to the screen using its layer, then unprojected through the UI camera with z
        /// set to 0 so the finger lies on the UI plane. The offset is added in local space after
        /// that placement. A time of zero or less keeps the finger shown until Hide.
        /// </summary>
        public void Show(GameObject target, float angle = 34.0f, float time = -1, Vector3 offset = default(Vector3))
        {
            currentTarget = target;

            if (target)
            {
                var screenPos = currentTarget.GetWorldCenter().WorldToScreenPoint(currentTarget.layer);
                var worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
                worldPos.z = 0;
                finger.transform.position = worldPos;
                finger.transform.localPosition += offset;
                FingerAnimator.SetTrigger(tapHash);
                finger.transform.rotation = Quaternion.Euler(0, 0, angle);
                if (hideCoroutine != null)
                {
                    hideCoroutine.KillCoroutine();
                    hideCoroutine = null;
                }

                if (time > 0)
                {
                    hideCoroutine = Coroutine.WaitForSeconds(time, () => { Hide(); });
                }

                ShowInternal();
            }
        }


        /// <summary>
        /// Both points are world positions projected with layer 0 and mapped through the UI camera.
        /// Here time is the tween duration of each pass, not a hide timer, and iterations of -1
        /// repeats until cancelled.
        /// </summary>
        public void ShowSwipe(Vector3 startWorldPos, Vector3 targetWorldPos, float angle = 34f, float time = -1, 
            float delay = 0.5f, int iterations = -1)
        {
            finger.transform.rotation = Quaternion.Euler(0, 0, angle);
            finger.transform.position = startWorldPos;
            CancelSwipeAnimation();

            if (hideCoroutine != null)
            {
                hideCoroutine.KillCoroutine();
                hideCoroutine = null;
            }
            ShowInternal();

            var startWorldPos2 = UICamera.mainCamera.ScreenToWorldPoint(startWorldPos.WorldToScreenPoint(0));
            var endWorldPos2 = UICamera.mainCamera.ScreenToWorldPoint(targetWorldPos.WorldToScreenPoint(0));
            startWorldPos2.z = 0;
            endWorldPos2.z = 0;
            swipeRoutine = Coroutine.Create(SwipeInternal(startWorldPos2, endWorldPos2, time, delay, iterations));
        }

        private Coroutine swipeRoutine;
        private GoTween fingerTween;
        private System.Collections.IEnumerator SwipeInternal(Vector3 startPos, Vector3 endPos, float time, float delay, int iterations)
        {
            GoSpline spline = new GoSpline(new Vector3[] { startPos, endPos }, false);

            // With iterations 2, the loop check sees the counter at 2, then 1, then 0, so the
            // swipe runs three passes.
            int currentIteration = iterations;
            while (iterations == -1 || currentIteration >= 0)
            {
                if (iterations > 0)
                    --currentIteration;
                finger.transform.position = startPos;
                // Each pass resets the finger to the start, fires release and then start with
                // delay seconds after each, tweens for time seconds, and then waits time plus two
                // delays. With time 1 and delay 0.5, one pass takes 3 seconds.
                FingerAnimator.SetTrigger(swipeEndHash);
                yield return new WaitForSeconds(delay);
                FingerAnimator.SetTrigger(swipeStartHash);
                yield return new WaitForSeconds(delay);

                fingerTween = Go.to(finger.transform, time, new GoTweenConfig().positionPath(spline).onComplete((t) =>
                {
                    FingerAnimator.SetTrigger(swipeEndHash);
                }));

                yield return new WaitForSeconds(time + delay * 2);
            }
        }

        /// <summary>
        /// The coroutine is killed before the tween so no new pass can start. Every tween on the
        /// finger transform is removed, not only the stored one.
        /// </summary>
        public void CancelSwipeAnimation()
        {
            if (swipeRoutine != null)
            {
                swipeRoutine.KillCoroutine();
                swipeRoutine = null;
            }
            if (fingerTween != null)
            {
                Go.killAllTweensWithTarget(finger.transform);
                fingerTween = null;
            }
        }

        /// <summary>
        /// Clears the timed hide and the swipe first, so neither can fire or move the finger after
        /// the dialog hides.
        /// </summary>
        public override bool Hide(System.Action onComplete = null)
        {
            if(hideCoroutine != null)
            {
                hideCoroutine.KillCoroutine();
                hideCoroutine = null;
            }

            CancelSwipeAnimation();

            return base.Hide(onComplete);
        }
        #endregion


        #region AbstractDialog

        private int tapHash;
        private int swipeStartHash;
        private int swipeEndHash;
        private Animator fingerAnimator;

        /// <summary>
        /// Trigger names are hashed once here. Show and the swipe loop rely on these hashes, so
        /// OnAwake must run before them.
        /// </summary>
        override protected void OnAwake()
        {
            base.OnAwake();

            tapHash = Animator.StringToHash("Tap");
            swipeStartHash = Animator.StringToHash("SwipeStart");
            swipeEndHash = Animator.StringToHash("SwipeRelease");

            fingerAnimator = finger.GetComponent<Animator>();
        }

        override protected void PerformDefaultAction() { }

        public override void UpdateData() { }

        #endregion
    }
}
