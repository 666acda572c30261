/*
 * Runs a balance-scale trick. At start, one side's weights fly off the beam to target spots, so
 * the beam tilts. The player then carries them back by entering a trigger zone with a weight held
 * at the head. The beam's z angle is the left count minus the right count, times the per-weight
 * tilt, and UpdateBalanceTilt animates each change with a relative tween. FixedUpdate keeps both
 * plates at fixed offsets from their anchors. Start schedules the launch and, when trick camera
 * controls are allowed, a slow-motion camera sequence. That sequence must end before a level beam
 * can complete the Objective.
 */
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Physics;
using CYVATRA.Game.Dolphin;
using CYVATRA.Level;
using CYVATRA.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/WeightBalance")]
    public sealed class WeightBalance : AbstractPhysicsObstacle, IAnimatedObjective
    {
        #region Inspector exposed fields
        [SerializeField] private Transform balanceBeam;
        [SerializeField] private Transform leftPlate;
        [SerializeField] private Transform rightPlate;
        [SerializeField] private Transform leftAnchor;
        [SerializeField] private Transform rightAnchor;
        /// <summary>
        /// Each weight in these lists counts as one unit of tilt. LaunchWeights shrinks the lists
        /// and HandleTargetZoneTriggerEnter grows them.
        /// </summary>
        [SerializeField] private List<Weight> leftWeights;
        [SerializeField] private List<Weight> rightWeights;
        /// <summary>
        /// Indexed in parallel with both weight lists, so LaunchWeights requires it to hold as many
        /// entries as each side.
        /// </summary>
        [SerializeField] private List<Transform> weightTargets;
        /// <summary>
        /// Picks the side whose weights are launched away and later collected back; false means the
        /// right side.
        /// </summary>
        [SerializeField] private bool collectLeftWeights;
        /// <summary>
        /// Degrees of beam z rotation per weight. It also sets tween speed, since UpdateBalanceTilt
        /// takes one second per weight of change.
        /// </summary>
        [SerializeField] private float tiltPerUnbalancedWeight;
        [SerializeField] private GoEaseType balanceAnimType;
        [SerializeField] private Collider targetZoneTrigger;
        [SerializeField] private LayerMask targetZoneLayerMask;
        [SerializeField] private float zoomTime = 2f;
        [SerializeField] private float dropTime = 2f;
        [SerializeField] private float throwTime = 1f;
        #endregion
        #region Non-inspector fields
        /// <summary>
        /// Absolute x and y gaps between each plate and its anchor, measured once in Awake; z is
        /// never used.
        /// </summary>
        private Vector3 initialDistanceLeftPlate = Vector3.zero;
        private Vector3 initialDistanceRightPlate = Vector3.zero;
        /// <summary>
        /// tiltAmount is the angle the current counts give, and lastTiltAmount is the angle last
        /// tweened toward. Their difference is the next relative rotation.
        /// </summary>
        private float tiltAmount = 0;
        private float lastTiltAmount = 0;
        private Coroutine stopFollowCoroutine;
        private Coroutine launchCoroutine;
        private Coroutine startFollowCoroutine;
        private Objective objective;
        private Transform cameraFollowTarget;
        #endregion
        #region Boolean checks
        /// <summary>
        /// Stays false until the camera sequence ends, or is set at Start when there is none. Until
        /// then a level beam does not complete the objective.
        /// </summary>
        private bool weightCanBeBalanced = false;
        #endregion
        #region Standard MonoBehaviour methods
        public bool IsReady { get; private set; }
        protected override void Awake()
        {
            base.Awake();

            objective = GetComponent<Objective>();

            // The trigger is optional; without it HandleTargetZoneTriggerEnter is never
            // subscribed.
            if (targetZoneTrigger)
            {
                TriggerDelegate delegateComponent = targetZoneTrigger.gameObject.AddComponent<TriggerDelegate>();
                delegateComponent.ignoreTrigger = false;
                delegateComponent.targetLayerMask = targetZoneLayerMask;
                delegateComponent.hideFlags = HideFlags.NotEditable;
                delegateComponent.TriggerEnter += HandleTargetZoneTriggerEnter;
            }

            if (leftPlate && leftAnchor)
            {
                // UpdatePlatePositions subtracts these values, so each plate sits lower and
                // further left than its anchor by these amounts.
                initialDistanceLeftPlate.x = Mathf.Abs(leftPlate.position.x - leftAnchor.position.x);
                initialDistanceLeftPlate.y = Mathf.Abs(leftPlate.position.y - leftAnchor.position.y);
            }
            if (rightPlate && rightAnchor)
            {
                initialDistanceRightPlate.x = Mathf.Abs(rightPlate.position.x - rightAnchor.position.x);
                initialDistanceRightPlate.y = Mathf.Abs(rightPlate.position.y - rightAnchor.position.y);
            }

            // The starting angle is applied directly instead of tweened. lastTiltAmount is synced
            // so the first UpdateBalanceTilt animates only later changes.
            CalculateTilt();
            lastTiltAmount = tiltAmount;
            Vector3 rot = balanceBeam.eulerAngles;
            rot.z = tiltAmount;
            balanceBeam.eulerAngles = rot;
        }

        private void Start()
        {
            IsReady = false;
            // Start requires an ObstacleEffectTweenScale on this object. Its Time delays both
            // coroutines.
            ObstacleEffectTweenScale obstacleEffectTweenScale = GetComponent<ObstacleEffectTweenScale>();
            float obstacleEffectTime = obstacleEffectTweenScale.Time;

            // The launch waits one second longer than the camera sequence. With a Time of 0.5, the
            // follow starts at 0.5 s and the launch at 1.5 s.
            launchCoroutine = Coroutine.Create(WaitAndLaunchWeights(1f + obstacleEffectTime), true);

            if (LevelManager.CurrentLevelController.AllowTrickCameraControls)
            {
                startFollowCoroutine = Coroutine.Create(WaitAndStartFollowZoom(obstacleEffectTime), true);
            }
            else
            {
                weightCanBeBalanced = true;
                IsReady = true;
            }
        }

        public void FixedUpdate()
        {
            // Runs every physics step, so the plates track anchors that move with the tweened
            // beam.
            UpdatePlatePositions();
        }
        #endregion
        #region Public methods
        public void UpdateBalanceTilt()
        {
            CalculateTilt();

            // Relative change to rotate by. For example, going from 0 to -20 degrees at 10 degrees
            // per weight gives -20 and a duration of 2 seconds.
            float newTiltAmount = tiltAmount - lastTiltAmount;
            // If the counts give the same angle as before, no tween starts, so
            // OnBalanceTweenComplete and its objective check do not run.
            if (newTiltAmount != 0f)
            {
                float duration = Mathf.Abs(newTiltAmount / tiltPerUnbalancedWeight);
                Go.to(balanceBeam, duration,
                    new GoTweenConfig()
                    .eulerAngles(new Vector3(0f, 0f, newTiltAmount), isRelative: true)
                    .setIterations(1)
                    .setEaseType(balanceAnimType)
                    .onComplete(OnBalanceTweenComplete));
            }

            lastTiltAmount = tiltAmount;
        }

        public void ClearCoroutines()
        {
            if (startFollowCoroutine != null)
            {
                startFollowCoroutine.KillCoroutine();
            }

            if (launchCoroutine != null)
            {
                launchCoroutine.KillCoroutine();
            }

            if (stopFollowCoroutine != null)
            {
                stopFollowCoroutine.KillCoroutine();
            }
        }
        #endregion
        #region Private methods
        private void UpdatePlatePositions()
        {
            // Only x and y are rewritten; the plates' z and rotation stay as they are.
            Vector3 newPosLeft = leftPlate.position;
            newPosLeft.x = leftAnchor.position.x - initialDistanceLeftPlate.x;
            newPosLeft.y = leftAnchor.position.y - initialDistanceLeftPlate.y;

            Vector3 newPosRight = rightPlate.position;
            newPosRight.x = rightAnchor.position.x - initialDistanceRightPlate.x;
            newPosRight.y = rightAnchor.position.y - initialDistanceRightPlate.y;

            leftPlate.position = newPosLeft;
            rightPlate.position = newPosRight;
        }

        private void CalculateTilt()
        {
            // Only counts matter. At 10 degrees per weight, three left and one right give 30 - 10
            // = 20 degrees, and equal counts give 0.
            tiltAmount = 0;
            for (int i = 0; i < leftWeights.Count; i++)
            {
                tiltAmount = tiltAmount + tiltPerUnbalancedWeight;
            }
            for (int i = 0; i < rightWeights.Count; i++)
            {
                tiltAmount = tiltAmount - tiltPerUnbalancedWeight;
            }
        }

        private void LaunchWeights()
        {
            // Both sides must match the target count; otherwise an error is logged and nothing is
            // launched or retilted.
            if (leftWeights.Count != weightTargets.Count || rightWeights.Count != weightTargets.Count)
            {
                Debug.LogError("The amount of weight targets and the amount of weights per side must be equal! Weights cannot be launched!");
                return;
            }

            if (collectLeftWeights)
            {
                // Runs backwards because each weight is removed inside the loop. Weight i flies to
                // target i and is parented to it.
                for (int i = leftWeights.Count - 1; i >= 0; i--)
                {
                    leftWeights[i].LaunchToTarget(dropTime, weightTargets[i].position, false);
                    leftWeights[i].cachedTransform.parent = weightTargets[i];
                    leftWeights.Remove(leftWeights[i]);
                }
            }
            else
            {
                for (int i = rightWeights.Count - 1; i >= 0; i--)
                {
                    rightWeights[i].LaunchToTarget(dropTime, weightTargets[i].position, false);
                    rightWeights[i].cachedTransform.parent = weightTargets[i];
                    rightWeights.Remove(rightWeights[i]);
                }
            }

            // The emptied side now counts zero, so the beam tweens toward the full side. With two
            // weights per side at 10 degrees each, collecting left gives -20.
            UpdateBalanceTilt();
        }
        #endregion
        #region Event handlers
        public void HandleTargetZoneTriggerEnter(Collider thisCollider, Collider otherCollider)
        {
            // The entering object must carry an "Attach_Head" descendant, and only its first child
            // is checked for a Weight.
            Transform head = otherCollider.transform.FindDeepChild("Attach_Head");
            if (head.childCount > 0)
            {
                Transform holdingWeight = head.GetChild(0);
                Weight weight = holdingWeight.GetComponent<Weight>();
                if (weight)
                {
                    Transform potentialWeightPositionParent;
                    if (collectLeftWeights)
                    {
                        // The weight counts toward tilt once added here. This handler does not
                        // retilt the beam; it passes this component to the weight through
                        // SetWeightBalance.
                        leftWeights.Add(weight);
                        potentialWeightPositionParent = leftPlate.transform;
                    }
                    else
                    {
                        rightWeights.Add(weight);
                        potentialWeightPositionParent = rightPlate.transform;
                    }
                    Transform weightPosition1 = potentialWeightPositionParent.FindDeepChild("Position01");
                    Transform weightPosition2 = potentialWeightPositionParent.FindDeepChild("Position02");

                    // Position01 is used while it is empty, otherwise Position02.
                    Transform weightPosition = (weightPosition1.childCount == 0) ? weightPosition1 : weightPosition2;
                    if (weightPosition)
                    {
                        holdingWeight.parent = weightPosition;
                        weight.SetWeightBalance(this);
                        weight.LaunchToTarget(throwTime, weightPosition.position, true);
                    }
                }
            }
        }
        #endregion
        #region Coroutines
        private IEnumerator WaitAndStartFollowZoom(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartFollowAndZoom(zoomTime);
        }

        private void StartFollowAndZoom(float time)
        {
            // A PlayerPrefs flag makes the first showing follow the first weight on the collected
            // side. That weight is still listed because the launch runs one second later. Later
            // showings follow that side's plate.
            bool hasSeenWeightBalanceTutorial = elbeRo.Platform.PlayerPrefsManager.GetBool("WeightBalanceAlreadyShown", false, null);
            if (hasSeenWeightBalanceTutorial)
            {
                cameraFollowTarget = (collectLeftWeights) ? leftPlate : rightPlate;
            }
            else
            {
                elbeRo.Platform.PlayerPrefsManager.SetBool("WeightBalanceAlreadyShown", true, null);
                cameraFollowTarget = (collectLeftWeights) ? leftWeights[0].cachedTransform : rightWeights[0].cachedTransform;
            }

            // Slow motion and zoom need a main camera follower; the input lock and movie bars
            // apply regardless.
            if (FollowPanCYVATRA.main)
            {
                TimeManager.SetTimeScale(0.33f, ease: GoEaseType.ExpoIn);
                FollowPanCYVATRA.main.SetTargetSmooth(cameraFollowTarget, 1f);
                FollowPanCYVATRA.main.forcedZoom = 2f;
                FollowPanCYVATRA.main.useLookAt = true;
            }
            Dolphin.Instance.Controls.InputEnabled = false;
            MovieBars.FadeIn();

            // A positive time schedules the end of the sequence, replacing any earlier pending
            // stop.
            if (time > 0f)
            {
                if (stopFollowCoroutine != null)
                {
                    stopFollowCoroutine.KillCoroutine();
                    stopFollowCoroutine = null;
                }
                stopFollowCoroutine = Coroutine.Create(WaitAndStopFollowSlomo(time), true);
            }
        }

        private IEnumerator WaitAndStopFollowSlomo(float time)
        {
            yield return new WaitForSeconds(time);
            StopFollowAndZoom();
        }

        private void StopFollowAndZoom()
        {
            if (stopFollowCoroutine != null)
            {
                stopFollowCoroutine.KillCoroutine();
                stopFollowCoroutine = null;
            }

            if (FollowPanCYVATRA.main)
            {
                // Camera and time scale are reset only if the camera still follows, or is about to
                // follow, this trick's target. A target set elsewhere in the meantime is left
                // alone.
                if ((FollowPanCYVATRA.main.Target == cameraFollowTarget) || (FollowPanCYVATRA.main.NextTarget == cameraFollowTarget))
                {
                    TimeManager.SetTimeScale(1f, ease: GoEaseType.ExpoIn);
                    FollowPanCYVATRA.main.forcedZoom = 1f;
                    FollowPanCYVATRA.main.useLookAt = false;
                    FollowPanCYVATRA.main.SetTargetSmooth(Dolphin.Instance.cachedTransform, 1f);
                    FollowPanCYVATRA.main.FlowTween(null, FollowPanCYVATRA.main.RotateTo(Quaternion.identity, true));
                }
            }
            // Input, movie bars and both readiness flags are restored whether or not the camera
            // was reset.
            Dolphin.Instance.Controls.InputEnabled = true;
            MovieBars.FadeOut();
            weightCanBeBalanced = true;
            IsReady = true;
        }

        private IEnumerator WaitAndLaunchWeights(float time)
        {
            yield return new WaitForSeconds(time);
            LaunchWeights();
        }

        private void OnBalanceTweenComplete(AbstractGoTween tween)
        {
            // Completes only when a beam tween ends with equal counts on both sides and balancing
            // is enabled.
            if (weightCanBeBalanced && tiltAmount == 0)
            {
                objective.SetCompleted(Dolphin.Instance);
            }
        }
        #endregion
    }
}
