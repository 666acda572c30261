/*
 * Drives the end-of-level audience bar. On enable it resets the label, star flags and audience
 * viewers, plays applause, and waits one second before counting up. Update then moves val toward a
 * target taken from Audience satisfaction. Each frame it calls SetBarPosition, reveals the viewers
 * passed, lights stars through UpdateBonusTrigger and updates the label. When val reaches the
 * target, FinishedBarAnimation shows the fail or success buttons (split at satisfaction 50),
 * animates the coin label up to the stored credits and raises OnFinished. Coins collected through
 * the stars component are added to the player's credits and animated the same way.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using CYVATRA.GameLogic;
using CYVATRA.Show;
using elbeRo;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.EventSystems;
using CYVATRA.Events;
using CYVATRA.Platform.IAP;
using elbeRo.UI.Transition;
using CYVATRA.UI.Menu;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/FinishScreenBar")]
    public sealed class FinishScreenBar : UIBase
    {
        /// <summary>
        /// None until the one-second delay ends, Running while Update counts up, Finished once val
        /// has reached targetVal; Update only does work in Running.
        /// </summary>
        private enum State
        {
            None,
            Running,
            Finished,
        }

        public event Action OnFinished;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private FinishScreenStars stars;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel label;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject buttonsSuccess;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject buttonsFail;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject failMessage;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject successMessage;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject doublerMessage;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject buyDoublerMessage;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel coinsLabel;
        [SerializeField]
        private AudioClipVolume applause;
        [SerializeField]
        private AudioClipVolume boo;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UIFinishScreenPreview dolphin;

        [SerializeField]
        private float speed = 1f;

        [SerializeField]
        private List<VeediCYVATRA> veediButtons = new List<VeediCYVATRA>();

        /// <summary>
        /// Bar fill as a fraction from 0 to 1; Update raises it by speed per second and clamps it
        /// to targetVal, so at speed 1 a full bar takes one second.
        /// </summary>
        private float val;
        private float targetVal;
        private AudioObjectComponent applauseInstance;
        private AudioObjectComponent booInstance;

        /// <summary>
        /// Each flag is set once its star has been lit, so UpdateBonusTrigger activates that star
        /// and plays the happy animation only once per showing; OnEnable resets them.
        /// </summary>
        private bool triggerStar1;
        private bool triggerStar2;
        private bool triggerStar3;

        /// <summary>
        /// Sprite transforms of the first and last audience viewer, marking the bar's zero and full
        /// positions; bar updates and viewer reveals are skipped unless both exist.
        /// </summary>
        private Transform min;
        private Transform max;

        private bool initialized = false;

        private State state;

        /// <summary>
        /// Coin count currently displayed; captured on enable and raised toward the stored credits
        /// by IncrementCredits.
        /// </summary>
        private int currentCredits;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Removed again in OnDisable, so the doubler messages only react while this screen is
            // enabled.
            EventSystem.Instance.AddListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);

            // Without a current level result everything below is skipped and the bar stays idle in
            // State.None.
            var level = CYVATRA.Level.LevelManager.CurrentLevelResult;
            if(level != null)
            {
                initialized = false;

                if (this.applause != null && this.applause.clip)
                {
                    this.applauseInstance = AudioManager.Play(this.applause.clip.name);
                    // Final volume is the clip's own volume times the sfx category volume.
                    this.applauseInstance.GetComponent<AudioSource>().volume = this.applause.volume * AudioManager.GetVolume(AudioManager.sfxCategoryId, true);
                }
                
                this.state = State.None;

                this.label.text = "0";
                this.val = 0;
                this.targetVal = 0;

                this.triggerStar1 = false;
                this.triggerStar2 = false;
                this.triggerStar3 = false;

                if (Audience.Instance)
                {
                    Audience.Instance.Clear();

                    // The first viewer marks the bar's zero point, the last viewer its full point.
                    var min = Audience.Instance.Viewers.FirstOrDefault();
                    if (min != null)
                    {
                        this.min = min.sprite.transform;
                    }
                    var max = Audience.Instance.Viewers.LastOrDefault();
                    if (max != null)
                    {
                        this.max = max.sprite.transform;
                    }                    
                }

                

                NGUITools.SetActive(this.buttonsSuccess, false);
                NGUITools.SetActive(this.buttonsFail, false);
                NGUITools.SetActive(this.failMessage, false);
                

                // The success message is shown from the start whenever satisfaction is at least
                // 50.
                if (this.successMessage && Audience.Instance)
                {
                    NGUITools.SetActive(this.successMessage, Audience.Instance.Satisfaction >= 50);
                }

                if (this.min && this.max)
                {
                    this.SetBarPosition(0f);
                }

                if(this.coinsLabel)
                {
                    // Snapshot of the credits before any coins are counted, so IncrementCredits
                    // later animates from this value up to the new total.
                    this.currentCredits = LocalPlayer.GetCredits(MoneyType.Coin);
                    this.coinsLabel.text = this.currentCredits.IntToStringCulture();
                }

                // Unsubscribing first keeps repeated enables from attaching the handler twice.
                this.stars.OnCoinCollected -= this.HandleCoinCollected;
                this.stars.OnCoinCollected += this.HandleCoinCollected;

                // StartCountUp runs after one second; until then state stays None and Update does
                // nothing.
                elbeRo.General.Coroutine.WaitForSeconds(1f, this.StartCountUp);
            }
        }

        protected override void OnDisable()
        {
            EventSystem.Instance.RemoveListener<CoinDoublerBoughtEvent>(HandleCoinDoublerBoughtEvent);

            // Stops any fireworks that the third star may have started.
            var fw = (Fireworks) FindObjectOfType(typeof (Fireworks));
            
            if (fw)
            {
                fw.Stop();
            }

            if (this.applauseInstance)
            {
                this.applauseInstance.Stop(true);
            }

            if (this.booInstance)
            {
                this.booInstance.Stop(true);
            }

            base.OnDisable();
        }

        private void Update()
        {
            if (this.state == State.Running)
            {
                var oldVal = this.val;
                // The step can overshoot, so the clamp below pins val to targetVal, which makes
                // the equality check at the end true and ends the run; a targetVal of 0 finishes
                // on the first frame.
                if (this.val != this.targetVal)
                {
                    this.val += this.speed * Time.deltaTime;
                }

                this.val = Mathf.Clamp(this.val, 0, this.targetVal);

                // Whole-percent audience: a val of 0.734 gives 73.
                var audience = Mathf.FloorToInt(this.val * 100f);

                this.UpdateBonusTrigger(audience);

                if (this.min && this.max)
                {
                    this.SetBarPosition(this.val);

                    // Reveals every viewer index between last frame's percent and this frame's, so
                    // none is skipped when a frame jumps several percent; 41 to 44 shows viewers
                    // 41, 42 and 43.
                    var oldAudience = Mathf.FloorToInt(oldVal * 100f);
                    for(int i = oldAudience; i < audience; i++)
                    {
                        Audience.Instance.ShowViewer(i, true, 0f);
                    }
                }

                this.label.text = audience.ToString();

                if (this.val == this.targetVal)
                {
                    this.FinishedBarAnimation();
                }
            }
        }

        /// <summary>
        /// Shows either the doubler message or the buy prompt, never both, and neither when
        /// satisfaction is below 50.
        /// </summary>
        void HandleCoinDoublerBoughtEvent (CoinDoublerBoughtEvent ev)
        {
            NGUITools.SetActive(this.doublerMessage, Audience.Instance.Satisfaction >= 50 && IAPManager.HasCoinDoubler);
            NGUITools.SetActive(this.buyDoublerMessage, Audience.Instance.Satisfaction >= 50 && !IAPManager.HasCoinDoubler);
        }

        /// <summary>
        /// Computes the world point lying fraction f of the min–max distance to the right of min; f
        /// = 0.5 with the viewers 4 units apart gives min plus 2 units.
        /// </summary>
        private void SetBarPosition(float f)
        {
            var pos = this.cachedTransform.position;

            var o = this.min.position + Vector3.right * (Vector3.Distance(this.min.position, this.max.position) * f);

            this.WorldToViewport(o);

            pos.x = this.cachedTransform.position.x;

            this.cachedTransform.position = pos;
        }

        /// <summary>
        /// Runs once per count-up, because setting Finished stops Update from calling it again.
        /// </summary>
        private void FinishedBarAnimation()
        {
            this.state = State.Finished;
            // Satisfaction below 50 counts as failure: sad dolphin, fail message and buttons, and
            // the boo sound; otherwise only the success buttons appear.
            if (Audience.Instance.Satisfaction < 50)
            {
                this.dolphin.PlaySad();
                NGUITools.SetActive(this.failMessage, true);
                NGUITools.SetActive(this.buttonsFail, true);
                
                // Each transition under the buttons is tweened in so they animate in rather than
                // appear at once.
                foreach(var b in this.buttonsFail.GetComponentsInChildren<AbstractTransition>())
                {
                    b.TweenIn();
                }

                if (this.boo != null && this.boo.clip)
                {
                    this.booInstance = AudioManager.Play(this.boo.clip.name);
                    this.booInstance.GetComponent<AudioSource>().volume = this.boo.volume * AudioManager.GetVolume(AudioManager.sfxCategoryId, true);
                }
            }
            else
            {
                NGUITools.SetActive(this.buttonsSuccess, true);
                
                foreach(var b in this.buttonsSuccess.GetComponentsInChildren<AbstractTransition>())
                {
                    b.TweenIn();
                }
            }

            // Animates the coin label from the snapshot taken on enable up to the stored credits.
            elbeRo.General.Coroutine.Create(IncrementCredits(), true);

            if(this.OnFinished != null)
                this.OnFinished();
        }

        /// <summary>
        /// Raises the displayed coins by 10 per frame, capped at the stored total: 95 toward 120
        /// shows 105, 115, then 120. Nothing changes if the display already equals or exceeds the
        /// total.
        /// </summary>
        IEnumerator IncrementCredits()
        {
            if(this.coinsLabel)
            {
                var targetCredits = LocalPlayer.GetCredits(MoneyType.Coin);

                while(this.currentCredits < targetCredits)
                {
                    this.currentCredits = Mathf.Min(this.currentCredits + 10, targetCredits);
                    this.coinsLabel.text = this.currentCredits.IntToStringCulture();
                    yield return null;
                }
            }
        }

        private void ActivateVeediButtonBlink()
        {
            
        }

        /// <summary>
        /// Satisfaction is read as a percentage: 73 becomes targetVal 0.73, and values outside 0 to
        /// 100 are clamped to 0 to 1.
        /// </summary>
        private void StartCountUp()
        {
            this.state = State.Running;

            var relativeAudience = Audience.Instance.Satisfaction;

            this.targetVal = Mathf.Clamp01((float)relativeAudience/100f);
        }

        /// <summary>
        /// Converts the current percent to a star count through GameSettings and lights each star
        /// up to that count once; as the audience grows, stars come on in order. The third star
        /// also starts any Fireworks object in the scene, which OnDisable stops.
        /// </summary>
        private void UpdateBonusTrigger(int audience)
        {
            int stars = GameSettings.GetStarsBySatisfaction((float)audience);

            if (stars >= 1 && !this.triggerStar1 && this.stars)
            {
                this.stars.ActivateStar(0);
                this.triggerStar1 = true;
                this.dolphin.PlayHappy();
            }
            if (stars >= 2 && !this.triggerStar2 && this.stars)
            {
                this.stars.ActivateStar(1);
                this.triggerStar2 = true;
                this.dolphin.PlayHappy();
            }
            if (stars >= 3 && !this.triggerStar3 && this.stars)
            {
                this.stars.ActivateStar(2);
                this.triggerStar3 = true;
                this.dolphin.PlayHappy();

                var fw = (Fireworks) FindObjectOfType(typeof (Fireworks));
                if (fw)
                {
                    fw.Play();
                }
            }
        }

        /// <summary>
        /// Adds the collected coins to the stored credits and starts another count-up of the label
        /// toward the new total.
        /// </summary>
        void HandleCoinCollected (int credits)
        {
            LocalPlayer.AddCredits(credits, MoneyType.Coin);
            elbeRo.General.Coroutine.Create(IncrementCredits(), true);
        }
    }
}
