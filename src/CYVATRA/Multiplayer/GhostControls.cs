/*
 * Moves the ghost's rigidbody. While input is enabled and a recording is loaded, it moves the body
 * kinematically along x and y curves built from the recording's time points. Once the recording
 * ends, or while a bounce or pause disables input, physics and buoyancy take over. StartGhost must
 * load a recording before playback, and Initialize caches a speed limit and air-down force
 * balanced by the ghost's stats and the global buff settings. Each physics step also turns the
 * body toward its travel direction or an idle pose.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using elbeRo.General;
using System.Collections;
using CYVATRA.Game.Dolphin;
using CYVATRA.Game;
using System;
using elbeRo.Singleton;
using elbeRo.EventSystems;
using CYVATRA.Events;
using elbeRo.EventSystems.Events;
using CYVATRA.UI;
using CYVATRA.Physics;

namespace CYVATRA.Multiplayer
{
    [RequireComponent(typeof(Ghost))]
    [AddComponentMenu("CYVATRA/Multiplayer/GhostControls")]
    public sealed class GhostControls : AgentComponent, IPlayerControls
    {
        #region Serialized Private Variables

        /// <summary>
        /// Velocity scale on the step where the ghost enters water from the air while physics is in
        /// control; 0.75 keeps three quarters of the speed.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("AirWaterVelocityModifier")]
        float airWaterVelocityModifier = .75f;
        /// <summary>
        /// Velocity scale on the step where the ghost leaves the water; the default of 1 leaves the
        /// speed unchanged.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("WaterAirVelocityModifier")]
        float waterAirVelocityModifier = 1;
        /// <summary>
        /// Base speed limit before GetMaxSpeed applies the balanced speed modifier.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("MaxSpeed")]
        float maxSpeed = 25;
        /// <summary>
        /// Base downward acceleration for airborne falling steps, lowered by the air time stat in
        /// GetAirDownForce.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("AirDownForce")]
        float airDownForce = 40;
        /// <summary>
        /// Below this speed in water the ghost counts as idle; it is compared squared against the
        /// velocity's squared magnitude.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("StartIdleVelocity")]
        float startIdleVelocity = 3;
        /// <summary>
        /// Seconds of continuous idling before the ghost turns to its idle pose.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("IdleTimeOut")]
        float idleTimeOut = 1;
        [SerializeField]
        [FormerlySerializedAs("IdleTurnSpeed")]
        float idleTurnSpeed = 0.5f;
        /// <summary>
        /// Yawn chance per second while idling; it is scaled by the frame time before being passed
        /// to TryYawn.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("IdleYawnPossiblity")]
        float idleYawnPossibility = 0.05f;
        /// <summary>
        /// Multiplier on the turn rate while moving in water.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("TurnBackSpeed")]
        float turnBackSpeed = 3;
        /// <summary>
        /// Above this speed the ghost's own up axis is used as the roll reference instead of world
        /// up.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("MinTurnbackVelocity")]
        float minTurnBackVelocity = 15;
        [SerializeField]
        [FormerlySerializedAs("AirYawnPorpability")]
        float airYawnPropability = 0.05f;
        /// <summary>
        /// Base turn rate per second, fed into the slerp fraction.
        /// </summary>
        [SerializeField]
        float turnInterpolation = 4;

        /// <summary>
        /// When false, a bounce moves the playback clock 0.5 s ahead so the ghost rejoins further
        /// along the path. When true, it rejoins at the point where playback stopped, because the
        /// clock does not run while input is off.
        /// </summary>
        [SerializeField]
        private bool returnToBouncePosition = false;
        /// <summary>
        /// Units per second used to turn the distance back to the path into a tween duration; the
        /// inspector range keeps it at 1 or above.
        /// </summary>
        [Range(1.0f, 100.0f)]
        [SerializeField]
        private float returnToPathSpeed = 1.0f;

        #endregion

        #region Private Variables

        private bool updateRotation = true;
        /// <summary>
        /// Last airborne height recorded; float.MinValue means none is stored, so the next airborne
        /// step stores the height instead of pushing down.
        /// </summary>
        private float maxHeight = float.MinValue;
        private float currentIdleTime;
        /// <summary>
        /// Submersion from the previous physics step, used to detect entering and leaving the
        /// water.
        /// </summary>
        private float lastSubmerged;
        /// <summary>
        /// The four buff fields are global settings loaded by UpdateConfig and stay zero until it
        /// runs.
        /// </summary>
        private float buffsAirTimeRange;
        private float buffsAirTimeMultiplier;
        private float buffsSpeedRange;
        private float buffsSpeedMultiplier;
        private float cachedAirDownForce;
        private float cachedMaxSpeed;

        private GhostTricksetRecording ghostRecording;

        private AnimationCurve ghostPathX;
        private AnimationCurve ghostPathY;

        /// <summary>
        /// Playback clock in seconds. It only advances while input is enabled, so it stops during
        /// bounces and pauses.
        /// </summary>
        private float ghostTime;
        /// <summary>
        /// Largest time point of the loaded recording; playback ends once ghostTime passes it.
        /// </summary>
        private float recordDuration;
        private bool recordFinished;

        private bool inputEnabled;

        /// <summary>
        /// Non-null while a bounce coroutine runs; Bounce ignores new requests until it is cleared.
        /// </summary>
        private elbeRo.General.Coroutine bounceRoutine;

        #endregion

        #region Properties

        public Vector3 StartPosition { get; private set; }

        public Quaternion StartRotation { get; private set; }

        /// <summary>
        /// Target rotation written by UpdateLookRotation and applied in FixedUpdate.
        /// </summary>
        public Quaternion LookRotation { get; set; }

        public bool UpdateRotation { get { return updateRotation; } set { updateRotation = value; } }

        /// <summary>
        /// Gets or sets whether the control of the boat is currently allowed by the player.
        /// </summary>
        public bool InputEnabled
        {
            get { return inputEnabled; }
            // Enabling makes the body kinematic and gravity-free with buoyancy off, so playback
            // can place it directly. Disabling hands it back to gravity and buoyancy. Buoyancy and
            // bend state are reset on every change.
            set
            {
                inputEnabled = value;

                Agent.Buoyancy.EnableBuoyancy = !value;

                Agent.Buoyancy.Reset();
                Agent.BendController.Reset();

                Agent.CachedRigidbody.useGravity = !value;
                Agent.CachedRigidbody.isKinematic = value;
            }
        }

        public float MaxSpeed { get { return maxSpeed; } }

        private Vector3 IdleLookRotation
        {
            get
            {
                // Faces back along negative z, angled toward x equal to 0. At x = 4 the sign is 1,
                // giving (-1, 0, -1). Mathf.Sign returns 1 for 0 as well.
                float usedAngle = Mathf.Sign(cachedTransform.position.x) * -1;
                Vector3 lookRotation = new Vector3(usedAngle, 0, -1);
                return lookRotation;
            }
        }

        #endregion

        #region Unity Methods

        void Start()
        {
            StartPosition = cachedTransform.position;
            // This captures LookRotation before the next line replaces it with the idle pose.
            StartRotation = LookRotation;

            LookRotation = Quaternion.LookRotation(IdleLookRotation, Vector3.up);
            // Loads the buff globals, which Initialize needs before it can compute balanced
            // values.
            UpdateConfig();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Both listeners are removed again in OnDisable, so a disabled ghost ignores these
            // events.
            AbstractSingleton<EventSystem>.Instance.AddListener<GlobalsChangedEvent>(HandleGlobalsChangedEvent);
            AbstractSingleton<EventSystem>.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        void OnDisable()
        {
            AbstractSingleton<EventSystem>.Instance.RemoveListener<GlobalsChangedEvent>(HandleGlobalsChangedEvent);
            AbstractSingleton<EventSystem>.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
        }

        #endregion

        #region Private Methods

        private void UpdateLookRotation()
        {
            if (CYVATRAGame.Paused == false && Agent.CachedRigidbody)
            {
                // The turn rate uses unscaled time, while idle time and the airborne yawn chance
                // use Time.deltaTime.
                float deltaTime = Time.unscaledDeltaTime;
                Quaternion newRotation = Quaternion.identity;
                // For example, 4 × 0.02 gives 0.08, and the turn multiplier of 3 raises it to
                // 0.24. The fraction is clamped to 1 before the slerp.
                float usedTurnInterpolation = turnInterpolation * deltaTime;
                if (Agent.Buoyancy.submerged > 0)
                {
                    Quaternion lookRotation = Agent.CachedRigidbody.rotation;
                    Vector3 currentVelocity = Agent.CachedRigidbody.velocity;
                    if (currentVelocity.sqrMagnitude < startIdleVelocity * startIdleVelocity)
                    {
                        // Until the timeout passes, the target stays the current rotation and only
                        // the idle timer grows.
                        if (currentIdleTime > idleTimeOut)
                        {
                            lookRotation = Quaternion.LookRotation(IdleLookRotation, Vector3.up);
                            usedTurnInterpolation *= idleTurnSpeed;
                            Agent.Bend.TryYawn(idleYawnPossibility * deltaTime);
                        }
                        else
                        {
                            currentIdleTime += Time.deltaTime;
                        }
                    }
                    else
                    {
                        currentIdleTime = 0;
                        Vector3 up = Vector3.up;
                        Vector3 velocity = Agent.CachedRigidbody.velocity;
                        // Above the turn-back speed the ghost keeps its own roll through turns;
                        // below it world up is used. In either case the z part of up is dropped.
                        if (velocity.sqrMagnitude > minTurnBackVelocity * minTurnBackVelocity)
                        {
                            up = Agent.CachedRigidbody.transform.up;
                        }
                        Vector3 velocity2 = Agent.CachedRigidbody.velocity;
                        lookRotation = Quaternion.LookRotation(velocity2.normalized, new Vector3(up.x, up.y, 0));
                        usedTurnInterpolation *= turnBackSpeed;
                    }

                    newRotation = Quaternion.Slerp(Agent.CachedRigidbody.rotation, lookRotation, Mathf.Clamp01(usedTurnInterpolation));

                }
                else
                {
                    Vector3 velocity = Agent.CachedRigidbody.velocity;
                    // In the air, yawns are only tried while rising.
                    if (velocity.y > 0)
                    {
                        Agent.Bend.TryYawn(airYawnPropability * Time.deltaTime);
                    }

                    Vector3 derivative = Vector3.zero;
                    // The damping derivative starts at zero on every call, so SmoothDamp carries
                    // no velocity between steps. Its smooth time is 16 × delta, clamped to at most
                    // 1.
                    Vector3 smoothForward = Vector3.SmoothDamp(Agent.CachedRigidbody.transform.forward, Agent.CachedRigidbody.velocity, ref derivative, Mathf.Clamp01(16f * deltaTime));

                    newRotation = Quaternion.LookRotation(smoothForward, new Vector3(Agent.CachedRigidbody.transform.up.x, Agent.CachedRigidbody.transform.up.y, 0));
                }
                LookRotation = newRotation;
            }
        }

        void FixedUpdate()
        {
            if (CYVATRAGame.Paused == false && Agent.CachedRigidbody != null)
            {
                Vector3 velocity = Agent.CachedRigidbody.velocity;
                Vector3 angularVelocity = Agent.CachedRigidbody.angularVelocity;

                // Playback step: it advances the clock, samples the curves and derives the
                // velocity that reaches the sample in one step. For example, moving from x = 2 to
                // 2.5 in 0.02 s gives 25 on x before clamping.
                if (InputEnabled && ghostRecording != null && ghostTime <= recordDuration)
                {
                    ghostTime += Time.fixedDeltaTime;

                    Vector3 nextPos = new Vector3(
                        ghostPathX.Evaluate(ghostTime),
                        ghostPathY.Evaluate(ghostTime),
                        0
                    );
                    velocity = (nextPos - Agent.CachedRigidbody.position) / Time.fixedDeltaTime;
                    // MovePosition is only used on a kinematic body; otherwise the derived
                    // velocity, written below, moves it.
                    if (Agent.CachedRigidbody.isKinematic)
                    {
                        Agent.CachedRigidbody.MovePosition(nextPos);
                    }
                }

                // This runs once, when the clock passes the last time point, and leaves the ghost
                // to physics. The pause handler will not re-enable input after this.
                if (ghostTime > recordDuration && !recordFinished)
                {
                    recordFinished = true;
                    InputEnabled = false;
                }

                // Water entry and exit damping only applies while physics is in control and the
                // body is not kinematic.
                if (!InputEnabled || recordFinished)
                {
                    if (lastSubmerged <= 0 && Agent.Buoyancy.submerged > 0)
                    {
                        if (!Agent.CachedRigidbody.isKinematic)
                        {
                            velocity *= airWaterVelocityModifier;
                        }
                    }
                    else if (lastSubmerged > 0 && Agent.Buoyancy.submerged <= 0 && !Agent.CachedRigidbody.isKinematic)
                    {
                        velocity *= waterAirVelocityModifier;
                    }
                }

                // This is stored after the comparisons so the next step can detect a change.
                lastSubmerged = Agent.Buoyancy.submerged;

                // Every step clamps the speed to cachedMaxSpeed, including playback velocities.
                // Until Initialize runs, that limit is 0 and all motion from velocity is stopped.
                Agent.CachedRigidbody.velocity = Vector3.ClampMagnitude(velocity, cachedMaxSpeed);
                Agent.CachedRigidbody.angularVelocity = angularVelocity;

                // While airborne under physics, a step below the stored height counts as falling.
                // Falling adds downward acceleration and clears the stored height, so the push
                // lands on every other falling step.
                if (Agent.Buoyancy.submerged <= 0 && !Agent.CachedRigidbody.isKinematic)
                {
                    if (Agent.CachedRigidbody.position.y < maxHeight)
                    {
                        Agent.CachedRigidbody.AddForce(Vector3.down * cachedAirDownForce, ForceMode.Acceleration);
                        maxHeight = float.MinValue;
                    }
                    else
                    {
                        maxHeight = Agent.CachedRigidbody.position.y;
                    }
                }

                if (updateRotation)
                {
                    UpdateLookRotation();
                    Quaternion lookRotation = LookRotation;
                    Agent.CachedRigidbody.MoveRotation(lookRotation);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads a recording by building curves of x and y over time from its points; z is always
        /// 0. Playback only starts once InputEnabled is set. With no points the duration stays 0,
        /// so playback ends on the first step that advances the clock.
        /// </summary>
        public void StartGhost(GhostTricksetRecording ghostData)
        {
            ghostRecording = ghostData;

            ghostTime = 0f;
            recordDuration = 0f;

            ghostPathX = new AnimationCurve();
            ghostPathY = new AnimationCurve();

            for (int i = 0; i < ghostRecording.TimePoints.Count; i++)
            {
                TimePoint point = ghostRecording.TimePoints[i];
                ghostPathX.AddKey(point.time, point.position.x);
                ghostPathY.AddKey(point.time, point.position.y);
                recordDuration = Mathf.Max(recordDuration, point.time);
            }

            recordFinished = false;

            // Shows the target indicator with the ghost player's costume preview when that
            // component is present.
            AddTargetIndicator indicator = GetComponent<AddTargetIndicator>();
            if (indicator)
            {
                indicator.Image = GhostManager.CurrentGhostPlayerData.PlayerCostume.PreviewImage;
                indicator.Activate();
            }
        }

        /// <summary>
        /// Must run after UpdateConfig has loaded the buffs for the stats to count. With buffs
        /// still zero, both modifiers are 0 and the base values are used.
        /// </summary>
        public void Initialize()
        {
            cachedMaxSpeed = GetMaxSpeed();
            cachedAirDownForce = GetAirDownForce();
        }

        public void Bounce(Vector3 force)
        {
            // A bounce already in progress makes this call do nothing.
            if (bounceRoutine == null)
            {
                InputEnabled = false;
                bounceRoutine = elbeRo.General.Coroutine.Create(BounceInternal(force));
            }
        }

        /// <summary>
        /// After the impulse it waits 0.5 s, then until the ghost is in water. If it was airborne
        /// after the first wait, it waits another 0.5 s.
        /// </summary>
        private IEnumerator BounceInternal(Vector3 force)
        {
            Agent.CachedRigidbody.AddForce(force, ForceMode.Impulse);

            yield return new WaitForSeconds(0.5f);

            bool wasInAir = Agent.Buoyancy.submerged <= 0f;

            while (Agent.Buoyancy.submerged <= 0)
            {
                yield return null;
            }

            if (wasInAir)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // The ghost only rejoins while the recording has time left; otherwise input stays off
            // and physics keeps control.
            if (ghostTime <= recordDuration)
            {
                if (!returnToBouncePosition)
                {
                    ghostTime += 0.5f;
                }

                Vector3 pos = new Vector3(
                    ghostPathX.Evaluate(ghostTime),
                    ghostPathY.Evaluate(ghostTime),
                    0
                    );

                // Duration is the distance divided by the speed; for example, 6 units at a speed
                // of 2 takes 3 s.
                float time = (cachedTransform.position - pos).magnitude / returnToPathSpeed;

                Go.to(cachedTransform, time, new GoTweenConfig()
                    .position(pos)
                    .onUpdate((t) =>
                    {
                        // The velocity points at the target during the tween, is divided by the
                        // full duration rather than the time left, and is clamped like playback.
                        Vector3 vel = (pos - cachedTransform.position) / time;

                        Agent.CachedRigidbody.velocity = Vector3.ClampMagnitude(vel, cachedMaxSpeed);
                    })
                    .onComplete((t) => 
                    {
                        // Playback continues from ghostTime once the tween ends.
                        InputEnabled = true;
                    })
                );
            }

            // This is cleared as soon as the tween starts, not when it completes, so a new bounce
            // can begin during the tween.
            bounceRoutine = null;
        }

        private void HandleGlobalsChangedEvent(GlobalsChangedEvent @event)
        {
            UpdateConfig();
        }

        private void HandleGamePauseEvent(GamePauseEvent @event)
        {
            // Resuming re-enables input only while the recording is still playing, so physics
            // keeps control after it ended.
            InputEnabled = !@event.Paused && !recordFinished;
        }

        /// <summary>
        /// Only reloads the buff settings; the cached speed limit and air-down force change only
        /// when Initialize runs again.
        /// </summary>
        private void UpdateConfig()
        {
            buffsAirTimeRange = ConfigGlobals.GetFloat(ControlGlobals.BuffsAirTimeRange);
            buffsAirTimeMultiplier = ConfigGlobals.GetFloat(ControlGlobals.BuffsAirTimeMultiplier);
            buffsSpeedRange = ConfigGlobals.GetFloat(ControlGlobals.BuffsSpeedRange);
            buffsSpeedMultiplier = ConfigGlobals.GetFloat(ControlGlobals.BuffsSpeedMultiplier);
        }

        private float GetMaxSpeed()
        {
            // For example, a speed stat of 0.6, range 0.5 and multiplier 2 give a modifier of 0.2,
            // so 25 becomes 30. Stats below the range lower the limit.
            return MaxSpeed + (MaxSpeed * CaluclateBalancedSpeedModifier());
        }

        private float GetAirDownForce()
        {
            // A higher air time stat lowers the downward force. For example, a stat of 0.7, range
            // 0.5 and multiplier 1 give 0.2, so 40 becomes 32.
            return airDownForce - (airDownForce * CaluclateBalancedAirTimeModifier());
        }

        private float CaluclateBalancedSpeedModifier()
        {
            float value = GhostManager.CurrentGhostData.Speed;
            value -= buffsSpeedRange;
            value *= buffsSpeedMultiplier;
            return value;
        }

        private float CaluclateBalancedAirTimeModifier()
        {
            float value = GhostManager.CurrentGhostData.AirTime;
            value -= buffsAirTimeRange;
            value *= buffsAirTimeMultiplier;
            return value;
        }

        #endregion
    }
}
