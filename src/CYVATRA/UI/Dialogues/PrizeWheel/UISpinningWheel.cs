/*
 * Turns the wheel with pointer drags and decides the flick outcome. While the state is None,
 * dragging rotates the wheel directly. On release, a speed above 360 degrees per second starts a
 * free spin; a slower one only raises OnSpinToSlow. A free spin decays each frame until the speed
 * is at most 1 degree per second. The reward slot is then picked from the final angle and raised
 * through OnFinishedSpin. After that, drags are ignored until Initialize resets the state and lays
 * out the slots again. Every frame, crossing a tickDegrees boundary plays the ticker sound and a
 * swing animation.
 */
using elbeRo.Extensions;
using elbeRo.General;
using UnityEngine;
using System.Collections.Generic;
using System;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
    [AddComponentMenu("CYVATRA/UI/PrizeWheel/UI: Spinning Wheel")]
    public sealed class UISpinningWheel : CachedMonoBehaviour
    {
        private enum State
        {
            None,
            IsSpinning,
            FinishedSpinning
        }

        #region Fields

        [VerifyNotNull]
        [SerializeField]
        private GameObject itemPrefab;

        /// <summary>
        /// Slot distance from the centre, in the wheel's local units. InitializeRewards turns it
        /// into a world length using the wheel's transform.
        /// </summary>
        [SerializeField]
        private float radius = 138;

        /// <summary>
        /// Multiplies the angular velocity once per frame, so the decay depends on frame count.
        /// Example: at 0.975, a spin starting at 720 degrees per second falls to 1 degree per
        /// second after about 260 frames.
        /// </summary>
        [SerializeField]
        private float drag = 0.975f;

        /// <summary>
        /// Angle of slot 0 from the wheel's up direction. With 8 slots the spacing is 45 degrees,
        /// so 22.5 is half a slot.
        /// </summary>
        [SerializeField]
        private float itemAngleOffset = 22.5f;

        [VerifyNotNull]
        [Header("Ticker")]
        [SerializeField]
        private AudioObject tickerSound;

        [SerializeField]
        [Range(0, 90)]
        [Tooltip("The amount of degrees the ticker will swing to.")]
        private float tickSwingAngle;

        [VerifyNotNull]
        [SerializeField]
        private GameObject ticker;

        /// <summary>
        /// Width of one tick segment. At 15 degrees a full turn crosses 24 segments.
        /// </summary>
        [SerializeField]
        private float tickDegrees = 15f;

        private List<UISpinningWheelItem> items = new List<UISpinningWheelItem>();

        private float baseAngle; // The angle of the vector between the object, and the point were dragging first began.
        private float angularVelocity; // The current angular velocity.
        private float lastAngle = 0; // The last angle of the object.
        private State state; // The current state of the wheel

        /// <summary>
        /// Index of the tick segment the wheel was last in; a change of index triggers a tick.
        /// </summary>
        private int tick;

        private GoTweenChain tickerForwardTweenChain;
        private GoTweenChain tickerBackwardTweenChain;

        #endregion

        #region Properties

        public bool IsSpinning { get { return state == State.IsSpinning; } }
        public float ItemAngleOffset { get { return itemAngleOffset; } }
        public float Radius { get { return radius; } }

        #endregion
        #region Events

        public event Action<Vector3, PrizeWheelRewardItem> OnFinishedSpin;
        public event Action OnSpinToSlow;
        public event Action OnSpinStarted;

        #endregion



        protected override void Awake()
        {
            base.Awake();
            itemPrefab.SetActive(false);

            UIEventListener.Get(gameObject).onDragStart = OnBeginDragInternal;
            UIEventListener.Get(gameObject).onDrag = OnDragInternal;
            UIEventListener.Get(gameObject).onDragEnd = OnEndDragInternal;

            SetupTickerAnimations();
        }

        private void SetupTickerAnimations()
        {
        }

        private void Update()
        {
            if (state == State.IsSpinning)
                HandleSpinning();

            // Runs in every state, so dragging by hand also makes the ticker sound.
            UpdateTicker();
        }

        private void UpdateTicker()
        {
            var rotation = cachedTransform.rotation;
            var euler = rotation.eulerAngles;

            // eulerAngles.z lies in 0..360, so the segment index runs from 0 to 360/tickDegrees
            // minus one.
            if (Mathf.FloorToInt(euler.z / tickDegrees) != tick)
            {
                // Play tick sound
                tick = Mathf.FloorToInt(cachedTransform.rotation.eulerAngles.z / tickDegrees);

                AudioManager.Play(tickerSound);

                PlayTickerAnimation(angularVelocity);
            }
        }

        private void PlayTickerAnimation(float velocity)
        {
            var resetTween = new GoTween(ticker.transform, 0.1f, new GoTweenConfig().rotation(Quaternion.identity));
            // Stops any running swing, so quick successive ticks restart the animation instead of
            // queuing.
            Go.killAllTweensWithTarget(ticker.transform);
            // Positive velocity swings the ticker to minus tickSwingAngle and negative velocity to
            // plus. At zero velocity the running tweens are only stopped.
            if (velocity > 0)
            {
                var forwardSwingTween = new GoTween(ticker.transform, 0.1f, new GoTweenConfig().rotation(new Vector3(0, 0, -tickSwingAngle)));

                tickerForwardTweenChain = new GoTweenChain();
                tickerForwardTweenChain.append(forwardSwingTween);
                tickerForwardTweenChain.append(resetTween);
                tickerForwardTweenChain.play();
            }
            else if (velocity < 0)
            {
                var backwardSwingTween = new GoTween(ticker.transform, 0.1f, new GoTweenConfig().rotation(new Vector3(0, 0, tickSwingAngle)));

                tickerBackwardTweenChain = new GoTweenChain();
                tickerBackwardTweenChain.append(backwardSwingTween);
                tickerBackwardTweenChain.append(resetTween);
                tickerBackwardTweenChain.play();
            }
        }

        private void HandleSpinning()
        {
            // Adds this frame's turn (velocity times deltaTime) to the current z angle.
            cachedTransform.rotation = Quaternion.AngleAxis(cachedTransform.rotation.eulerAngles.z + angularVelocity * Time.deltaTime, cachedTransform.forward);

            angularVelocity *= drag;

            // Ends the spin once the decayed speed is at most 1 degree per second.
            if (Mathf.Abs(angularVelocity) <= 1f)
                CalculateRewardAndFinishSpinning();
        }

        private void CalculateRewardAndFinishSpinning()
        {
            state = State.FinishedSpinning;

            int index;

            var euler = cachedTransform.eulerAngles;

            // Removes the slot offset, scales the angle to slot units and wraps the result with
            // Mod. It needs a non-empty item list. Example with 8 slots: z = 100 gives floor(77.5)
            // = 77, then 77 * 8 / 360 = 1.71, which rounds to slot 2.
            index = Mathf.RoundToInt(Mathf.FloorToInt(euler.z - itemAngleOffset) * items.Count / 360f).Mod(items.Count);

            // Determine which reward we got based on the angle.
            var item = items[index];

            var itemPosition = item.cachedTransform.position;

            if (OnFinishedSpin != null)
                OnFinishedSpin(itemPosition, item.Reward);
        }

        #region Initialization

        public void Initialize(List<PrizeWheelRewardItem> rewardItems)
        {
            // Back to None, so drags are accepted again after a finished spin.
            state = State.None;
            InitializeWheel();
            InitializeRewards(rewardItems);
        }

        private void InitializeWheel()
        {
            cachedTransform.rotation = Quaternion.identity;
            angularVelocity = 0;

            cachedTransform.rotation = Quaternion.identity;

            // Re-syncs tick with the reset rotation, so the next UpdateTicker doesn't play a tick
            // just because of the reset.
            tick = Mathf.FloorToInt(cachedTransform.rotation.eulerAngles.z / tickDegrees);
        }

        private void InitializeRewards(List<PrizeWheelRewardItem> rewardItems)
        {
            items.Clear();
            // Removes the previous slot objects before new ones are created.
            cachedGameObject.ClearChildren<UISpinningWheelItem>();

            var rewardItemRadius = cachedTransform.TransformVector(Vector3.up * Radius).magnitude;

            for (int i = 0; i < rewardItems.Count; ++i)
            {
                // Angles run from the wheel's up direction towards +x (x uses sine, y uses
                // cosine). Example with 8 slots: slot 0 sits at 22.5 degrees, at (0.38r, 0.92r).
                var angle = 360f / rewardItems.Count * i + ItemAngleOffset;

                var positionInWheel = new Vector3(rewardItemRadius * Mathf.Sin(angle * Mathf.Deg2Rad), rewardItemRadius * Mathf.Cos(angle * Mathf.Deg2Rad), 0f);

                // Calculate the position with incremental angle.
                positionInWheel = cachedTransform.rotation * positionInWheel;

                // Set the world position from the wheels' local position.
                var worldPosition = cachedTransform.position + positionInWheel;

                var direction = worldPosition - cachedTransform.position;

                var atan2 = Mathf.Atan2(direction.y, direction.x);

                // Subtracting 90 turns each item so its up axis points away from the centre.
                // Example: an item straight above the centre has atan2 = 90 degrees, which gives a
                // rotation of 0.
                var rewardRotationAngle = atan2 * Mathf.Rad2Deg - 90;
                var rewardRotation = Quaternion.Euler(0, 0, rewardRotationAngle);

                // Create the reward item.
                var instance = GameObjectPool.Instantiate(itemPrefab, cachedTransform, worldPosition, rewardRotation);
                instance.SetActive(true);

                // Configure the item.
                var item = instance.GetComponent<UISpinningWheelItem>();

                item.UpdateData(rewardItems[i]);

                items.Add(item);
            }
        }

        #endregion

        #region Primary drag handling

        private void OnBeginDragInternal(GameObject go)
        {
            if (state == State.None)
            {
                // Set the base angle, the starting angle, and reset the angular velocity.
                var directionVector = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos) - cachedTransform.position;
                baseAngle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;

                // Subtracts the wheel's current angle, so the wheel keeps its orientation under
                // the finger instead of jumping. Example: wheel at 30 degrees, pointer at 100
                // degrees, so baseAngle is 70; moving the pointer to 110 degrees sets the wheel to
                // 40.
                baseAngle -= Mathf.Atan2(cachedTransform.right.y, cachedTransform.right.x) * Mathf.Rad2Deg;

                lastAngle = baseAngle;
                angularVelocity = 0;
            }
        }

        private void OnDragInternal(GameObject go, Vector2 delta)
        {
            if (state == State.None)
            {
                // Calculate the current angle, and set the rotation of the object to it.
                var directionVector = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos) - cachedTransform.position;

                var newAngle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg - baseAngle;

                cachedTransform.rotation = Quaternion.AngleAxis(newAngle, Vector3.forward);

                // Velocity is measured from the last drag frame only, so a release decides the
                // flick speed, wrapped to -180..180 (Atan2 jumps by 360 left of the centre).
                angularVelocity = Mathf.DeltaAngle(lastAngle, newAngle) / Time.deltaTime;
                lastAngle = newAngle;
            }
        }

        private void OnEndDragInternal(GameObject go)
        {
            if (state == State.None)
            {
                // Determine whether the wheel was spinning, or it simply stopped turning, and fire the event accordingly.
                if (Mathf.Abs(angularVelocity) > 360)
                {
                    state = State.IsSpinning;

                    if (OnSpinStarted != null)
                        OnSpinStarted();
                }
                else
                {
                    // The state stays None, so the player can drag again.
                    if (OnSpinToSlow != null)
                        OnSpinToSlow();
                }
            }
        }

        #endregion
    }
}
