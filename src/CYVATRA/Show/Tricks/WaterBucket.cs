/*
 * A bucket objective with two trigger zones that accept hits only after the scale-in tween ends
 * and while the bucket is ready. A hit through triggerLeft tips the bucket with HitRight, spawns
 * the right splash, points the camera at it, wets the audience and completes the objective. A hit
 * through triggerRight tips it with HitLeft and the left splash, without completing anything, then
 * resets after resetDelay. The Animator comes from bucketMesh and is driven by hashed trigger ids.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

using elbeRo;
using elbeRo.General;
using elbeRo.Input;
using elbeRo.Physics;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/Objective/WaterBucketObjective")]
    public sealed class WaterBucket : Objective
    {
        public Animator Animator { get; private set; }

        [SerializeField] private Transform bucketMesh;

        [SerializeField] private Collider triggerLeft;

        [SerializeField] private Collider triggerRight;

        [SerializeField] private float resetDelay = 2;

        [SerializeField] private LayerMask triggerlayer;

        [SerializeField] private GameObject splashLeft;

        [SerializeField] private GameObject splashRight;

        [SerializeField] private Transform splashRootLeft;

        [SerializeField] private Transform splashRootRight;

        /// <summary>
        /// Hashed once in Awake so SetTrigger does not hash the names on every hit.
        /// </summary>
        private int leftAnimationId;

        private int rightAnimationId;

        private int resetAnimationId;

        /// <summary>
        /// Cleared on each accepted hit; only ResetCoroutine sets it back.
        /// </summary>
        private bool isReady = true;

        /// <summary>
        /// Stays false, and every hit is ignored, if this object has no ObstacleEffectTweenScale.
        /// </summary>
        private bool hitBucketEnabled = false;

        protected override void Awake()
        {
            base.Awake();

            Animator = bucketMesh.GetComponent<Animator>();

            leftAnimationId = Animator.StringToHash("HitLeft");
            rightAnimationId = Animator.StringToHash("HitRight");
            resetAnimationId = Animator.StringToHash("Reset");

            if (triggerLeft)
            {
                var leftTrigger = triggerLeft.gameObject.AddComponent<TriggerDelegate>();
                leftTrigger.ignoreTrigger = false;
                leftTrigger.targetLayerMask = triggerlayer;
                leftTrigger.hideFlags = HideFlags.HideInInspector;
                leftTrigger.TriggerEnter += HitBucketLeft;
            }

            if (triggerRight)
            {
                var rightTrigger = triggerRight.gameObject.AddComponent<TriggerDelegate>();
                rightTrigger.ignoreTrigger = false;
                rightTrigger.targetLayerMask = triggerlayer;
                rightTrigger.hideFlags = HideFlags.HideInInspector;
                rightTrigger.TriggerEnter += HitBucketRight;
            }

            var tweenScale = GetComponent<ObstacleEffectTweenScale>();
            if (tweenScale != null)
            {
                tweenScale.OnTweenComplete += OnTweenScaleComplete;
            }
        }

        private void HitBucketRight(Collider thisCollider, Collider other)
        {
            HitBucket(false, other);
        }

        private void HitBucketLeft(Collider thisCollider, Collider other)
        {
            HitBucket(true, other);
        }

        private void HitBucket(bool fromLeft, Collider other)
        {
            // Both triggers share isReady, so a hit on one side blocks the other until the reset.
            if (isReady && hitBucketEnabled)
            {
                isReady = false;

                var cameraTarget = GetComponentInChildren<SplashJumpCameraTarget>();
                var bucketPos = bucketMesh.transform.position;

                // Entering from the left tips the bucket toward the right side.
                if (fromLeft)
                {
                    Animator.SetTrigger(rightAnimationId);

                    var splash = (GameObject)Instantiate(splashRight, splashRootRight.position, splashRootRight.rotation);
                    splash.GetComponent<Animation>().wrapMode = WrapMode.Once;
                    splash.GetComponent<Animation>().Play("splash_002");
                    splash.GetComponent<Animation>().Play("splash_002", PlayMode.StopAll); // Hack to get it to play the whole thing.

                    cameraTarget.TriggerFollow(TrickType.SplashRight, splashRootRight.position);
                    if (WetAudience.Instance)
                    {
                        WetAudience.Instance.PlayWetEffect(TrickType.SplashRight);
                    }

                    // This branch schedules no reset, so isReady stays false and no later hit is
                    // handled.
                    SetCompleted(CYVATRA.Game.Dolphin.Dolphin.Instance);

                    // Sent to this GameObject's components with the hitting Collider;
                    // DontRequireReceiver means no error is raised if none has the method.
                    SendMessage("OnEnterTriggerObjective", other, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    Animator.SetTrigger(leftAnimationId);

                    var splash = (GameObject)Instantiate(splashLeft, splashRootLeft.position, splashRootLeft.rotation);
                    splash.GetComponent<Animation>().wrapMode = WrapMode.Once;
                    splash.GetComponent<Animation>().Play("splash_002");
                    splash.GetComponent<Animation>().Play("splash_002", PlayMode.StopAll); // Hack to get it to play the whole thing.

                    // With resetDelay 2, for example, the Reset trigger fires and hits are
                    // accepted again two seconds later.
                    elbeRo.General.Coroutine.Create(ResetCoroutine(resetDelay));
                }
            }
        }

        IEnumerator ResetCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            Animator.SetTrigger(resetAnimationId);
            isReady = true;
        }

        private void OnTweenScaleComplete()
        {
            hitBucketEnabled = true;
        }
    }
}
