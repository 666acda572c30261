/*
 * Counts a label up to Audience.Instance.Satisfaction, one step per Interval seconds after a
 * WaitBeforeStart delay, playing the "score" sound on each step. OnEnable resets the count and
 * schedules the first step, and OnUpdateCountDown reschedules itself until currentAudience reaches
 * audience. The label shows the step count times 100.
 */
namespace CYVATRA.UI
{
    using CYVATRA.Show;
    using System;

    using elbeRo.Audio;
    using elbeRo.General;
    using elbeRo.Legacy.NGUIExtensions.UI;

    using UnityEngine;

    [AddComponentMenu("CYVATRA/UI/AudienceBonus"), RequireComponent(typeof(UILabel))]
    public sealed class AudienceBonus : UIBase
    {
        /// <summary>
        /// Target step count, read once per enable, so later changes to satisfaction are picked up
        /// only at the next enable.
        /// </summary>
        private int audience;
        [SerializeField]
        private float Interval = 0.025f;
        private int currentAudience;
        [SerializeField]
        private bool IsActive = true;
        private UILabel label;
        [SerializeField]
        private float WaitBeforeStart = 2f;

        /// <summary>
        /// The count-up is reset and restarted on enable, so each showing counts up from zero.
        /// Skipped during shutdown because Audience.Instance may already be gone.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!CachedMonoBehaviour.IsApplicationShuttingDown)
            {
                this.currentAudience = 0;
                this.IsActive = true;
                this.audience = Audience.Instance.Satisfaction;
                this.label = base.GetComponent<UILabel>();
                this.UpdateLabel();
                elbeRo.General.Coroutine.WaitForSeconds(this.WaitBeforeStart, new Action(this.OnUpdateCountDown));
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.IsActive = false;
        }

        private void OnUpdateCountDown()
        {
            // A scheduled callback can fire after the component is destroyed or disabled; these
            // checks end the chain then, and OnEnable starts a new one.
            if (this == null || !base.isActiveAndEnabled)
            {
                return;
            }
            if (this.currentAudience < this.audience)
            {
                this.currentAudience++;
                AudioManager.Play("score", null);
                this.UpdateLabel();
                // The next step is scheduled only while below the target, so the chain ends at the
                // target.
                if (this.currentAudience < this.audience)
                {
                    elbeRo.General.Coroutine.WaitForSeconds(this.Interval, new Action(this.OnUpdateCountDown));
                }
                else
                {
                    this.IsActive = false;
                }
            }
            else
            {
                this.IsActive = false;
            }
        }

        private void UpdateLabel()
        {
            // Example: with satisfaction 7 the count ends at 7 and the label reads "700".
            this.label.text = (this.currentAudience * 100).ToString();
        }
    }
}
