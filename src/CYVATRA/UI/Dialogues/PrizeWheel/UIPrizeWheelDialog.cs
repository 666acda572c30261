/*
 * Builds the daily prize wheel and links it to a stored cooldown. Show fills a list of reward
 * slots: each slot starts as coins and may become a costume. UpdateData passes that list to
 * UISpinningWheel, whose events drive the rest. A spin start writes the cooldown end into
 * PlayerPrefs, and a too-slow release swaps the trainer hint. A finished spin plays an effect,
 * hides this dialog and then opens PrizeWheelReward. The static helpers read the same cooldown
 * key, so other screens can check availability and remaining time without an instance.
 */
using elbeRo.Attributes;
using UnityEngine;
using elbeRo.General;
using System.Collections.Generic;
using System;
using CYVATRA.GameLogic;
using elbeRo.Localization;
using elbeRo.Extensions;
using elbeRo.Audio;
using CYVATRA.Game.Costumes;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Pooling;
using elbeRo.AssetVerifier.Attributes;
using CYVATRA.Shop.Packages.Unlockables;
using elbeRo.Platform;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
    /// <summary>A script that manages the daily spin in the game.</summary>
    [AddComponentMenu("CYVATRA/UI/PrizeWheel/UI: DailySpin Dialog")]
    public sealed class UIPrizeWheelDialog : AbstractDialog<UIPrizeWheelDialog>
    {
        #region Fields

        /// <summary>
        /// Number of wheel slots that Show builds. It indexes GameSettings.PrizeWheelRewardSlots
        /// from 0, so that list needs at least this many entries.
        /// </summary>
        [Tooltip("The amount of ticker rewards to choose from.")]
        [SerializeField]
        private int numberOfRewards = 8;

        [VerifyNotNull]
        [SerializeField]
        private UISpinningWheel wheel;

        [VerifyNotNull]
        [SerializeField]
        private AudioObject successAudio;

        [SerializeField]
        private SerializedSprite coinSprite;

        [VerifyNotNull]
        [Header("Tutorial")]
        [SerializeField]
        private Texture trainerTutorial;

        [VerifyNotNull]
        [SerializeField]
        private Texture trainerNormal;

        [VerifyNotNull]
        [SerializeField]
        private GameObject tutorialHand;

        [LocalizedString]
        [SerializeField]
        private string spinFasterText = "try_to_spin_faster_txt";

        [LocalizedString]
        [SerializeField]
        private string tutorialText = "spin_the_wheel_for_prizes_txt";

        [VerifyNotNull]
        [SerializeField]
        private UILabel trainerLabel;

        [VerifyNotNull]
        [SerializeField]
        private UITexture trainerTextureComponent;

        [VerifyNotNull]
        [SerializeField]
        private float tutorialCooldownDuration;


        private List<PrizeWheelRewardItem> items = new List<PrizeWheelRewardItem>();
        /// <summary>
        /// PlayerPrefs key holding the moment the current cooldown ends.
        /// HandleWheelSpinStartedEvent writes it, and IsWheelAvailable and GetRemainingTime read
        /// it.
        /// </summary>
        public static string TimeStampKey = "PrizeWheelCooldownTimeStamp";

        private static TimeTracker timer;


        [VerifyNotNull]
        [SerializeField]
        [Header("Effects")]
        private GameObject coinParticleEffect;

        [VerifyNotNull]
        [SerializeField]
        private GameObject costumeParticleEffect;



        #endregion

        #region Properties

        /// <summary>
        /// Created lazily and shared by every dialog through the static field. The first read
        /// builds a TimeTracker from the current time and 1.
        /// </summary>
        public static TimeTracker Timer
        {
            get
            {
                if (timer == null)
                    timer = new TimeTracker(DateTime.Now, 1);

                return timer;
            }

            private set
            {
                timer = value;
            }
        }        

        #endregion



        protected override void OnAwake()
        {
            base.OnAwake();

            wheel.OnFinishedSpin += HandleFinishedWheelSpinEvent;
            wheel.OnSpinToSlow += HandleWheelSpinToSlow;
            wheel.OnSpinStarted += HandleWheelSpinStartedEvent;

            DateTime previousSpinTimestamp = PlayerPrefsManager.GetDateTime(TimeStampKey);

            // A MinValue timestamp means no cooldown end has been stored yet, so the free-spin
            // button flag is switched on.
            if(previousSpinTimestamp == DateTime.MinValue)
            {
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinButtonActiveKey, true);
            }
        }


        public void Show(int day, Action onHide = null)
        {                        
            // Clear rewards in case we are playing the prize wheel a new day.
            items.Clear();

            if (PlayerPrefsManager.GetBool("ShowPrizeWheelTutorial", true))
                ShowTutorial();
            else
                HideTutorial();

            var prizeWheelRewardSlots = GameSettings.PrizeWheelRewardSlots;

            var prizeItems = PrizeItemDatabase.GetPrizeItems();

            // Candidates are every CostumeItem whose Speed is at most the speed value GameSettings
            // gives for the stored daily login day (1 if none is stored). Non-costume prize items
            // are dropped.
            var unlockableCostumesForCurrentDay = prizeItems.FindAll(p =>
            {
                var costumeItem = p as CostumeItem;

                if (costumeItem)
                {
                    var dailyLoginBonusDay = PlayerPrefsManager.GetInt("DailyLoginBonus.Day", 1);
                    var daySpeedValue = GameSettings.GetDailySpinCostumeSpeedValue(dailyLoginBonusDay);

                    return costumeItem.Speed <= daySpeedValue;
                }
                return false;
            });

            // Each slot starts as a coin reward. If a remaining candidate has the slot's reward
            // type, the slot takes that costume with 0 coins and the costume is removed, so it
            // fills one slot only. Example: slots 2 and 5 share a type and one candidate matches;
            // slot 2 gets the costume and slot 5 stays coins.
            for (int i = 0; i < numberOfRewards; i++)
            {
                var item = new PrizeWheelRewardItem()
                {
                    image = coinSprite,
                    coins = prizeWheelRewardSlots[i].coinAmount                    
                };

                if (unlockableCostumesForCurrentDay.Count > 0)
                {
                    var prizeItem = unlockableCostumesForCurrentDay.FindFirstOrDefault(r => r.RewardType == prizeWheelRewardSlots[i].rewardType);
                    if (prizeItem)
                    {
                        unlockableCostumesForCurrentDay.Remove(prizeItem);
                        item.prizeItem = prizeItem;
                        item.image = prizeItem.PrizeIcon;
                        item.coins = 0;
                    }
                }
                items.Add(item);
            }
                        
            // Resets the trainer to the tutorial image and text, because HandleWheelSpinToSlow may
            // have swapped them during an earlier showing.
            SetTrainerAndText(trainerTutorial, tutorialText);
            base.ShowInternal(onHide);
        }

        /// <summary>Shows the tutorial and saves the preference.</summary>
        private void ShowTutorial()
        {
            // The flag is cleared as soon as the tutorial shows, so the hand appears only on the
            // first Show.
            PlayerPrefsManager.SetBool("ShowPrizeWheelTutorial", false);
            tutorialHand.SetActive(true);
        }

        private void HideTutorial()
        {
            tutorialHand.SetActive(false);
        }

        public override void UpdateData()
        {            
            // Sends the list from the latest Show to the wheel, which clears its old slots and
            // resets its rotation and state before building new ones.
            trainerLabel.text = Localizer.Get(tutorialText);
            wheel.Initialize(items);            
        }

        /// <summary>Prevents automatic closing of this dialog.</summary>
        protected override void PerformDefaultAction() { }

        /// <summary>Plays the success effect and shows the reward dialog.</summary>
        private void HandleFinishedWheelSpinEvent(Vector3 position, PrizeWheelRewardItem item)
        {
            // A reward with no prize item is a coin reward and gets the coin effect; a costume
            // gets the costume effect.
            var particleEffect = !item.prizeItem ? coinParticleEffect : costumeParticleEffect;

            PlaySuccessEffect(position, particleEffect);

            // The 2 second wait lets the effect and sound play first. The reward dialog opens only
            // in the hide callback, after this dialog has closed.
            WaitAndShowRewardDialog(2f, item);
        }

        private void PlaySuccessEffect(Vector3 position, GameObject successEffect)
        {
            GameObjectPool.Instantiate(successEffect, cachedTransform, position);

            AudioManager.Play(successAudio);
        }

        private void WaitAndShowRewardDialog(float time, PrizeWheelRewardItem item)
        {
            Coroutine.WaitForSeconds(time, () => {
                Hide(() => {
                    PrizeWheelReward.Instance.Show(item);
                });
            });
        }

        private void HandleWheelSpinToSlow()
        {
            SetTrainerAndText(trainerNormal, spinFasterText);
        }

        private void HandleWheelSpinStartedEvent()
        {
            HideTutorial();
            SetTrainerAndText(trainerTutorial, tutorialText);

            // If a spin starts while the cooldown is still running, the stored free-spin flag is
            // cleared.
            if(!IsWheelAvailable() && PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey))
            {
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinAvailableKey, false);
            }

            // Save a time stamp so that we don't come in here for a while.
            var golemTime = DateTime.Now;
            // The stored value is the moment the cooldown ends, not the moment of the spin.
            golemTime += GameSettings.FreeSpinDuration;
            PlayerPrefsManager.SetDateTime(TimeStampKey, golemTime);
        }

        #region Helper methods

        private void SetTrainerAndText(Texture trainerImage, string locaId)
        {
            trainerLabel.text = Localizer.Get(locaId);
            trainerTextureComponent.mainTexture = trainerImage;
            // Sizes the widget to the texture's own pixel size, so each trainer image is shown
            // unscaled.
            trainerTextureComponent.width = trainerImage.width;
            trainerTextureComponent.height = trainerImage.height;
        }

        /// <summary>Checks if the cooldown is over and the wheel can be spun.</summary>
        public static bool IsWheelAvailable()
        {
            var currentTime = DateTime.Now;
            var timeStamp = PlayerPrefsManager.GetDateTime(TimeStampKey);

            var difference = timeStamp - currentTime;

            // Available when no end time is stored, the end time has passed, or it is exactly now.
            // Example: a spin at 10:00 with a 24 hour FreeSpinDuration stores 10:00 the next day;
            // at 09:00 that day the end time is still ahead, so this returns false.
            var result = timeStamp == DateTime.MinValue || timeStamp < currentTime || difference.TotalSeconds == 0;

            return result;
        }

        public static string GetRemainingTime()
        {
            var currentTime = DateTime.Now;
            var timeStamp = PlayerPrefsManager.GetDateTime(TimeStampKey);

            var difference = timeStamp - currentTime;

            // Uses hours only when at least one hour remains. Example: 1 h 5 min 3 s gives
            // "01:05:03", and 45 min 10 s gives "45:10".
            if (difference.TotalHours >= 1.0)
                return string.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
            else
                return string.Format("{0:D2}:{1:D2}", difference.Minutes, difference.Seconds);
        }

        #endregion
    }
}
