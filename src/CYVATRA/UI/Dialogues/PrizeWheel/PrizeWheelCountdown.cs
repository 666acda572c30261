/*
 * Shows whether the prize wheel can be spun, and spins a wheel icon while it can. The wheel counts
 * as ready when UIPrizeWheelDialog reports it available or the stored free-spin flag is set.
 * Update re-reads this every frame to drive the spin. The labels, the spin-now button and the
 * particles are refreshed only on enable and on each interval of the shared dialog timer. The spin
 * alternates between an eased full turn lasting rotationTargetDuration seconds and a rest lasting
 * rotationCooldownDuration seconds. The timer handler added in OnEnable is removed in OnDisable,
 * so a disabled instance gets no label updates.
 */
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Localization;
using elbeRo.Platform;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
    public class PrizeWheelCountdown : CachedMonoBehaviour
    {
        [SerializeField]
        private Transform wheel;

        [SerializeField]
        private UILabel labelCountdown;

        [SerializeField]
        private UILabel labelTimeRemaining;

        [SerializeField]
        private GameObject spinNowButton;

        [SerializeField]
        private GameObject particles;

        [SerializeField]
        private float rotationTargetDuration;

        [SerializeField]
        private float rotationCooldownDuration;

        /// <summary>
        /// Seconds elapsed in the current turn, from 0 up to rotationTargetDuration; it is kept
        /// across disable so OnEnable can restore the same angle.
        /// </summary>
        private float rotationProgress;

        private float cooldownProgress;

        /// <summary>
        /// True while the wheel rests between turns; Update then advances cooldownProgress instead
        /// of rotationProgress.
        /// </summary>
        private bool isCoolingDown;

        private bool prizeWheelReady;

        private bool IsPrizeWheelReady
        {
            get
            {
                return UIPrizeWheelDialog.IsWheelAvailable() || PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            UIEventListener.Get(gameObject).onClick = HandleButtonPressed;
            LocalPlayer.InitializePrizeWheel();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            prizeWheelReady = IsPrizeWheelReady;
            UpdateLabel();
            // Restores the wheel to the angle that matches the saved progress; with
            // rotationProgress at 0 the wheel is upright.
            wheel.rotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, -360, rotationProgress / rotationTargetDuration));

            UIPrizeWheelDialog.Timer.OnTimerInterval += HandleTimerUpdate;
        }

        private void OnDisable()
        {
            UIPrizeWheelDialog.Timer.OnTimerInterval -= HandleTimerUpdate;
        }

        private void Update()
        {
            prizeWheelReady = IsPrizeWheelReady;

            // When the wheel is not ready, the else branch runs too, so the cooldown timer keeps
            // cycling while the wheel stays at its last angle.
            if (!isCoolingDown && prizeWheelReady)
            {
                rotationProgress += Time.deltaTime;

                // Example with a 2 s target: at 1 s progress, SmoothStep(0, -360, 0.5) gives -180
                // degrees. Once progress passes 2 s, the wheel snaps to identity, which looks the
                // same as -360, and the rest begins.
                if (rotationProgress > rotationTargetDuration)
                {
                    rotationProgress = 0;
                    wheel.rotation = Quaternion.identity;
                    isCoolingDown = true;
                }
                else
                {
                    wheel.rotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, -360, rotationProgress / rotationTargetDuration));
                }
            }
            else
            {
                cooldownProgress += Time.deltaTime;

                if (cooldownProgress > rotationCooldownDuration)
                {
                    cooldownProgress = 0;
                    isCoolingDown = false;
                }
            }
        }

        private void UpdateLabel()
        {
            // The countdown text and the spin-now button are never shown together. The ready state
            // also sets the free-spin button flag, which PrizeWheelReward reads to decide whether
            // to offer its video button.
            labelCountdown.enabled = !prizeWheelReady;
            labelTimeRemaining.enabled = !prizeWheelReady;

            spinNowButton.SetActive(prizeWheelReady);
            particles.SetActive(prizeWheelReady);

            if (prizeWheelReady)
            {
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinButtonActiveKey, true);
            }
            else
            {
                var freeSpinInTime = Localizer.Get("free_spin_in_time_txt", null).Substitute(new Dictionary<string, string>
                {
                    { "{TIME}", UIPrizeWheelDialog.GetRemainingTime() }
                });
                labelTimeRemaining.text = freeSpinInTime;
            }
        }

        private void HandleTimerUpdate()
        {
            UpdateLabel();
        }

        private void HandleButtonPressed(GameObject go)
        {
        }
    }
}
