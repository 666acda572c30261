/*
 * Runs a fetch trick. At start the trainer pitches a ball along a three-point spline toward the
 * scene's FetchTarget, while the camera follows the ball and player input is off. Once the ball
 * has attached (reported by its OnAttached event) and the throw's flight has ended, an object with
 * the target tag entering this trigger makes the trainer catch the ball. The ball is tweened into
 * the hand, and two seconds later the objective completes. If the target's
 * ObstacleEffectTweenScale is still tweening, the throw waits for it to finish. IsReady turns true
 * whenever StopFollow runs, first when the throw tween ends.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using elbeRo.General;
    using CYVATRA.Game.Dolphin;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Serialization;

    public sealed class FetchObjective : CachedMonoBehaviour, IAnimatedObjective
    {
        [SerializeField, Tag] string targetTag;
        [SerializeField] Trainer maleTrainer;
        [SerializeField] AttachOnBallHit ball;
        [SerializeField, FormerlySerializedAs("TrainerHand")] Transform trainerHand;

        Objective objective;
        /// <summary>
        /// True only from the end of a throw tween until the catch, so each throw is caught at most
        /// once.
        /// </summary>
        bool thrown;
        bool ballCollected;
        FetchTarget fetchTarget;
        Rigidbody ballRigidbody = null;
        [SerializeField]
        float middleNodeY = 5f;
        private List<Vector3> path = new List<Vector3>();

        public bool IsReady { get; private set; }

        private void Start()
        {
            IsReady = false;
            this.objective = GetComponent<Objective>();
            // Cached because the launch switches the ball's gravity and kinematic state.
            this.ballRigidbody = ball.GetComponent<Rigidbody>();
            ball.OnAttached += HandleBallCollected;
            fetchTarget = FindObjectOfType<FetchTarget>();
            // With a target, the effect is searched on the target's parents; without one, on this
            // object's children.
            ObstacleEffectTweenScale effect = fetchTarget != null ?
                fetchTarget.GetComponentInParent<ObstacleEffectTweenScale>() :
                GetComponentInChildren<ObstacleEffectTweenScale>();
            // Throws right away when no effect is running; otherwise throws when the running tween
            // finishes.
            if (effect && effect.IsTweening)
            {
                effect.OnTweenComplete += OnTweenComplete;
            }
            else
            {
                OnTweenComplete();
            }
        }

        void OnTweenComplete()
        {
            if (fetchTarget)
            {
                Vector3 fetchTargetPosition = fetchTarget.cachedTransform.position;
                path.Clear();

                // Builds the path as hand, raised midpoint, target. Example: hand (0,2,0), target
                // (10,0,4) and middleNodeY 5 give a middle node of (5,5,2).
                path.Add(trainerHand.position);
                path.Add(new Vector3(
                    path[0].x + (fetchTargetPosition.x - path[0].x) / 2,
                    fetchTargetPosition.y + middleNodeY,
                    path[0].z + (fetchTargetPosition.z - path[0].z) / 2));
                path.Add(fetchTargetPosition);
            }

            ThrowBall();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Needs the ball to have attached at least once, a tag match and a finished throw;
            // clearing thrown blocks a second catch.
            if (ballCollected && other.CompareTag(targetTag) && thrown)
            {
                this.thrown = false;
                maleTrainer.PlayAnimation(TrainerAnimation.CatchBall);
                StartFollow(ball.cachedTransform);
                // Parents the ball to the hand, then tweens it over 0.25 s to the hand position
                // captured now, and then starts Done.
                ball.cachedTransform.parent = this.trainerHand;
                Go.to(ball.cachedTransform, 0.25f, new GoTweenConfig().position(trainerHand.position).onComplete((_) => StartCoroutine(Done())));
            }
        }

        void ThrowBall()
        {
            maleTrainer.PlayAnimation(TrainerAnimation.PitchBall);
            StartFollow(ball.cachedTransform);
            StartCoroutine(LaunchDelayed());
        }

        IEnumerator LaunchDelayed()
        {
            // The ball leaves 0.75 s after the pitch animation starts.
            yield return new WaitForSeconds(0.75f);
            // Without a FetchTarget, the named spline "fetchthrowpath" is used. With one, the
            // first node is refreshed to the hand's current position because the hand may have
            // moved since the path was built.
            GoSpline spline = new GoSpline("fetchthrowpath");
            if (fetchTarget)
            {
                path[0] = trainerHand.position;
                spline = new GoSpline(path);
            }

            // Detaches the ball from the hand to this object's parent; its collider stays off for
            // the 2 s flight and is turned back on when the tween completes.
            ball.cachedTransform.parent = cachedTransform.parent;
            ballRigidbody.useGravity = true;
            ballRigidbody.isKinematic = false;
            ball.GetComponent<Collider>().enabled = false;
            Go.to(ball.cachedTransform, 2f, new GoTweenConfig().positionPath(spline).onComplete((_) =>
            {
                if (fetchTarget)
                {
                    // With a target, the ball is made kinematic where it lands; without one it
                    // stays dynamic with gravity.
                    ballRigidbody.isKinematic = true;
                }
                ball.GetComponent<Collider>().enabled = true;
                StopFollow();
                this.thrown = true;
            }));
        }

        void HandleBallCollected()
        {
            this.ballCollected = true;
            // Unsubscribes so the flag is set on the first attach only.
            ball.OnAttached -= HandleBallCollected;
        }

        IEnumerator Done()
        {
            yield return new WaitForSeconds(2.0f);

            StopFollow();

            // do this last since this value is used by other script
            if (objective)
            {
                // Reached 2 s after the catch tween ends.
                objective.SetCompleted(Dolphin.Instance);
            }
        }

        void StartFollow(Transform target)
        {
            // With no main camera, nothing here runs: no camera change, input lock or movie bars.
            if (Camera.main != null)
            {
                FollowPanCYVATRA pan = FollowPanCYVATRA.main;
                if (pan)
                {
                    pan.Restrict = false;
                    pan.SetTarget(target, true);
                    // Zoom is 1.75 while following the ball and goes back to 1.0 in StopFollow.
                    pan.forcedZoom = 1.75f;
                }

                // Input and movie bars only switch when a main camera exists, even if no
                // FollowPanCYVATRA is found.
                Dolphin.Instance.Controls.InputEnabled = false;
                UI.MovieBars.FadeIn();
            }
        }

        void StopFollow()
        {
            FollowPanCYVATRA pan = FollowPanCYVATRA.main;

            // Camera and input are restored only outside the ShowCenter state; IsReady and the
            // movie bar fade-out happen either way.
            if (pan != null && pan.State != FollowPanCYVATRA.CameraState.ShowCenter)
            {
                pan.Restrict = true;
                pan.SetTarget(Dolphin.Instance.cachedTransform, false);
                pan.forcedZoom = 1.0f;
                Dolphin.Instance.Controls.InputEnabled = true;
            }
            IsReady = true;

            UI.MovieBars.FadeOut();
        }
    }
}
