using UnityEngine;
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.Pooling;
using CYVATRA.Game.Dolphin;
using System.Collections;
using UnityEngine.Serialization;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// This objective is hit by a hammer that has to be pressed by the player by smacking one of the buttons on the side of the bell.
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/HitTheBellObjective")]
    public sealed class HitTheBellObjective : Objective
    {
        /// <summary>
        /// Is the objective running? 
        /// if this property is true the objective will not respond to any inputs, despite being active and enabled.
        /// </summary>
        public bool Running { get; private set; }

        [SerializeField, FormerlySerializedAs("Hammer")]
        private GameObject hammer;
        [SerializeField, FormerlySerializedAs("Effect")]
        private GameObject effect;
        [SerializeField]
        private GameObject bell;

        private float bellHeight;
        private Transform bellTransform;
        private Vector3 hammerStartPosition;
        private bool done = false;

        /// <summary>
        /// The minimum velocity neccessary to win this objective.
        /// </summary>
        public float MinHitVelocity { get { return minHitVelocity; } }

        [SerializeField, FormerlySerializedAs("MinHitVelocity")]
        private float minHitVelocity = 10f;

        void Start()
        {
            bellTransform = bell.transform;
            // Vertical gap from hammer to bell; a weak hit scales this, e.g. factor 0.5 with a gap
            // of 8 lifts the hammer 4.
            bellHeight = bell.transform.position.y - hammer.transform.position.y;
            // Stored so the hammer can be tweened back to its starting point after a weak hit.
            hammerStartPosition = new Vector3(hammer.gameObject.transform.position.x, hammer.gameObject.transform.position.y, hammer.gameObject.transform.position.z);
        }

        /// <summary>
        /// The button the player pressed evaluates the power of the impact and calls this function.
        /// </summary>
        ///<param name="scaledVelocity">the y velocity scaled down by the button itself</param>
        public void ButtonPressed(Vector3 scaledVelocity)
        {
            // Squared values are compared so no square root is needed.
            float minHitVelocitySqr = minHitVelocity * minHitVelocity;
            if (scaledVelocity.y < 0 && scaledVelocity.sqrMagnitude > minHitVelocitySqr)
            {
                // Set before the tween starts, because the completion callback reads it to choose
                // between ringing and falling back.
                done = true;
                StartFollow(hammer.transform);
                MoveBallUp(true, 1.0f);
            }
            else if (scaledVelocity.y < 0)
            {
                // Ratio of squared speeds, so below the threshold it is under 1: half the required
                // speed gives 0.25, and the hammer rises a quarter of the gap.
                float factor = scaledVelocity.sqrMagnitude / minHitVelocitySqr;
                MoveBallUp(false, factor);
            }
        }

        /// <summary>
        /// Called by ButtonPressed to move the hammer or the full bell up and play some effects when you hit them.
        /// </summary>
        ///<param name="hit">if false, you're only gonna see the 'hit was too weak' screenshake</param>
        ///<param name="factor">how strong did you hit the button? the higher this is the higher the bell will fly</param>
        [ContextMenu("MoveBallUp")]
        private void MoveBallUp(bool hit = true, float factor = 1.0f)
        {
            // Blocks further button input until the hammer has fallen back or the objective is
            // done; after a win it is never cleared.
            Running = true;
            // A winning hit always drives the hammer up to the bell's height.
            Vector3 hammerUpPosition = new Vector3(hammer.transform.position.x, bellTransform.position.y, hammer.transform.position.z);
            if (!hit)
                hammerUpPosition = new Vector3(hammer.transform.position.x, hammer.transform.position.y + bellHeight * factor, hammer.transform.position.z);
            var tweenProperty = new PositionTweenProperty(hammerUpPosition);
            var tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(tweenProperty);
            // A weak hit eases out over one second; a winning hit moves linearly in half a second.
            tweenConfig.easeType = !hit ? GoEaseType.ExpoOut : GoEaseType.Linear;
            float time = !hit ? 1f : 0.5f;
            tweenConfig.onComplete((goTween) =>
            {
                var targetTweenProperty = new PositionTweenProperty(hammerStartPosition);
                if (done)
                {
                    AudioManager.Play("bell_hit", null);

                    if (effect != null)
                    {
                        GameObject effectInstance = GameObjectPool.Instantiate(effect);
                        effectInstance.transform.position = bell.transform.position;
                    }

                    if (bell)
                    {
                        // Shifts the bell left 0.5, then ping-pongs it 1 to the right forever to
                        // shake it; DelayedDone kills that loop.
                        Go.to(bell.transform, 0.01f, new GoTweenConfig()
                            .setEaseType(GoEaseType.Linear)
                            .addTweenProperty(new PositionTweenProperty(new Vector3(bell.transform.position.x - 0.5f, bell.transform.position.y, bell.transform.position.z)))
                            .onComplete((tween) =>
                            {
                                Go.to(bell.transform, 0.02f, new GoTweenConfig()
                                    .setEaseType(GoEaseType.Linear)
                                    .setIterations(-1, GoLoopType.PingPong)
                                    .addTweenProperty(new PositionTweenProperty(new Vector3(bell.transform.position.x + 1f, bell.transform.position.y, bell.transform.position.z))));
                            })
                            );

                    }
                    StartCoroutine(DelayedDone());
                }
                else
                {
                    GoTweenConfig backConfig = new GoTweenConfig();
                    backConfig.onComplete((AbstractGoTween tween) => 
                    {
                        // Input is accepted again only once the hammer is back at its start.
                        Running = false;
                    });
                    backConfig.addTweenProperty(targetTweenProperty);
                    backConfig.easeType = GoEaseType.ExpoIn;
                    
                    GoTween rotationBack = new GoTween(hammer.transform, 1f, backConfig);
                    
                    Go.addTween(rotationBack);
                }
            });
            GoTween rotationTween = new GoTween(hammer.transform, time, tweenConfig);
            
            Go.addTween(rotationTween);
        }

        IEnumerator DelayedDone()
        {

            // Lets the ring effect and the bell shake play for a second before the camera returns
            // and completion is reported.
            yield return new WaitForSeconds(1f);
            StopFollow();

            if (bell)
            {
                Go.killAllTweensWithTarget(bell.transform);
            }
            SetCompleted(Dolphin.Instance);
        }

        #region Cinematics
        private void StartFollow(Transform target)
        {
            // With no main camera, neither the follow camera nor the input lock is touched.
            if (Camera.main != null)
            {
                FollowPanCYVATRA fpc = FollowPanCYVATRA.main;
                if (fpc)
                {
                    fpc.Restrict = false;
                    fpc.SetTarget(target, true);
                    fpc.forcedZoom = 1.75f;
                }
                // Player input stays off until StopFollow turns it back on.
                Dolphin.Instance.Controls.InputEnabled = false;
                UI.MovieBars.FadeIn(false);
            }
        }

        private void StopFollow()
        {
            FollowPanCYVATRA fpc = FollowPanCYVATRA.main;
            // Camera and input are restored only when the camera is not in the ShowCenter state;
            // the movie bars fade out either way.
            if (fpc != null && fpc.State != FollowPanCYVATRA.CameraState.ShowCenter)
            {
                fpc.Restrict = true;
                fpc.SetTarget(Dolphin.Instance.cachedTransform, false);
                fpc.forcedZoom = 1.0f;
                Dolphin.Instance.Controls.InputEnabled = true;
            }
            UI.MovieBars.FadeOut();          
        }
        #endregion 
    }
}
