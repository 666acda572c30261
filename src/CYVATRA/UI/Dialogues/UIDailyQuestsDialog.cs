/*
 * Shows the daily quest dialog, keeps its quest rows in step with the player's active quests, and
 * runs a rewarded-video free chest key with a cooldown. UpdateData gives each row the active quest
 * at the same index. It runs again whenever one of four daily quest events fires while the dialog
 * is enabled. Each successful video adds one key to a count saved in player prefs. When the count
 * reaches the per-cycle amount it resets to zero, and a cooldown end time and flag are saved.
 * While that flag is set, the video button is hidden and a label counts down on the shared Timer
 * until the flag clears.
 */
using System;
using System.Linq;
using elbeRo.EventSystems;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI;
using CYVATRA.Ads;
using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Dialogs/Daily Quests Dialog")]
    public sealed class UIDailyQuestsDialog : AbstractDialog<UIDailyQuestsDialog>
    {
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyContiguous]
        private AbstractDailyQuestDialogItem[] items;

        [SerializeField][elbeRo.AssetVerifier.Attributes.VerifyContiguous][Header("Free Key Section")]
        private GameObject freeKeyVideoButton;

        [SerializeField][elbeRo.AssetVerifier.Attributes.VerifyContiguous]
        private UILabel freeKeyRemainingTime;

        /// <summary>
        /// Player-prefs keys. The last three hold the free key cooldown end time, the number of
        /// keys collected in the current cycle, and whether the cooldown is running.
        /// </summary>
        public static string FirstQuestRefillTimestampKey = "FirstQuestRefillTimestamp";
        public static string SecondQuestRefillTimestampKey = "SecondQuestRefillTimestamp";
        public static string ThirdQuestRefillTimestampKey = "ThirdQuestRefillTimestamp";
        public static string FreeChectKeyTimestampKey = "FreeChestKeyTimestamp";
        public static string CollectedFreeChestKeysKey = "CollectedFreeChestKeys";
        public static string FreeChestCooldownActiveKey = "FreeChestCooldownFlag";

        /// <summary>
        /// Shared ticker: this dialog's free key countdown and each row's quest cooldown subscribe
        /// to its OnTimerInterval event. It is created lazily on first read, starting from the
        /// current local time.
        /// </summary>
        private static TimeTracker timer;
        public static TimeTracker Timer
        {
            get
            {
                if (timer == null)
                {
                    timer = new TimeTracker(DateTime.Now);
                }
                return timer;
            }
            private set
            {
                timer = value;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
          
            if (freeKeyVideoButton)
            {
                // Assigned with = rather than +=, so this replaces any other click handler already
                // on the button.
                UIEventListener.Get(freeKeyVideoButton).onClick = HandleFreeChestKeyButtonClick;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
         
            EventSystem.Instance.AddListener<DailyQuestStartedEvent>(HandleQuestStartedEvent);
            EventSystem.Instance.AddListener<DailyQuestSucceededEvent>(HandleQuestSucceededEvent);
            EventSystem.Instance.AddListener<DailyQuestFinishedEvent>(HandleQuestFinishedEvent);
            EventSystem.Instance.AddListener<DailyQuestChangedEvent>(HandleQuestChangedEvent);

            // The saved flag decides which of the two free key widgets shows on each enable, so
            // the cooldown display survives closing the dialog or restarting the game.
            bool freeChestCooldownActive = PlayerPrefsManager.GetBool(FreeChestCooldownActiveKey, false);

            freeKeyVideoButton.SetActive(!freeChestCooldownActive);
            freeKeyRemainingTime.gameObject.SetActive(freeChestCooldownActive);

            if(freeChestCooldownActive)
            {
                // Subscribes only while a cooldown is running, and HandleTimerUpdate unsubscribes
                // itself once the end time has passed.
                Timer.OnTimerInterval += HandleTimerUpdate;
            }
        }

        private void OnDisable()
        {
            EventSystem.Instance.RemoveListener<DailyQuestStartedEvent>(HandleQuestStartedEvent);
            EventSystem.Instance.RemoveListener<DailyQuestSucceededEvent>(HandleQuestSucceededEvent);
            EventSystem.Instance.RemoveListener<DailyQuestFinishedEvent>(HandleQuestFinishedEvent);
            EventSystem.Instance.RemoveListener<DailyQuestChangedEvent>(HandleQuestChangedEvent);

            // Removing a delegate that was never added has no effect, so this runs whether or not
            // the cooldown was active.
            Timer.OnTimerInterval -= HandleTimerUpdate;
        }

        public void TryShowDailyQuestDialog(Action onHide = null, Action onComplete = null)
        {
            // In the first world, with a selected level whose id is 2 or lower, the dialog is
            // skipped and onHide runs at once so the caller's follow-up still happens. Example:
            // world 1 with level 3 shows the dialog, and so does world 2 with level 1.
            if (WorldManager.CurrentWorld != null && WorldManager.CurrentWorld.WorldId == 1 &&
                Level.LevelManager.CurrentSelectedLevel != null && Level.LevelManager.CurrentSelectedLevel.LevelId <= 2)
            {
                onHide?.Invoke();
            }
            else
            {
                Show(onHide, onComplete);
            }

        }

        public void Show(Action onHide = null, Action onComplete = null)
        {
            ShowInternal(onHide, () =>
            {
                onComplete?.Invoke();
            });
        }

        public override void UpdateData()
        {
            // Row i shows the player's active quest at index i. The number of rows, not the number
            // of quests, bounds the loop, and each row hides itself when its record converts to
            // false.
            for(int i = 0; i < items.Length; ++i)
            {
                DailyQuestRecord activeQuestRecord = LocalPlayer.Instance.Record.ActiveQuests.GetQuest(i);

                items[i].UpdateData(activeQuestRecord);
            }
        }

        public Action GetOnHideActionAndResetInternal()
        {
            // Hands back a copy of the stored hide callback and empties the field, so the caller
            // takes over running it.
            Action hideAction = (Action)onHide.Clone();
            onHide = null;
            return hideAction;
        }

        /// <summary>
        /// All four quest events lead to the same full refresh of every row.
        /// </summary>
        private void HandleQuestStartedEvent(DailyQuestStartedEvent @event)
        {
            UpdateData();
        }

        private void HandleQuestSucceededEvent(DailyQuestSucceededEvent @event)
        {
            UpdateData();
        }

        private void HandleQuestFinishedEvent(DailyQuestFinishedEvent @event)
        {
            UpdateData();
        }

        private void HandleQuestChangedEvent(DailyQuestChangedEvent @event)
        {
            UpdateData();
        }

        #region Free Key Cooldown

        private void HandleFreeChestKeyButtonClick(GameObject button)
        {
            // A static flag on the special item blocks new keys. In that case an error dialog with
            // a warning text key is shown instead of the video.
            if (UIDailyQuestDialogSpecialItem.IsQuestSucceeded == false)
            {
                // The parental gate's success callback opens a rewarded video, and nothing is
                // granted unless the video reports success.
                UIParentalGate.Instance.ShowIOS("FreeChestKeyVideo", false, null, null, () =>
                {
                    AdsManager.ShowRewardedVideo((success) =>
                    {
                        if (success)
                        {
                            // Example with 3 keys per cycle: stored counts 0 and 1 become 1 and 2
                            // and are saved as they are. A stored 2 becomes 3, reaches the limit,
                            // resets to 0 and starts the cooldown.
                            int collectedKeys = PlayerPrefsManager.GetInt(CollectedFreeChestKeysKey);
                            ++collectedKeys;

                            if (collectedKeys >= GameLogic.GameSettings.FreeChestKeysAmountPerCycle)
                            {
                                collectedKeys = 0;
                              
                                // The end time is stored rather than the start, so
                                // HandleTimerUpdate only has to subtract the current time.
                                PlayerPrefsManager.SetDateTime(FreeChectKeyTimestampKey, DateTime.Now + GameLogic.GameSettings.FreeChestKeyCooldown);
                                PlayerPrefsManager.SetBool(FreeChestCooldownActiveKey, true);

                                freeKeyVideoButton.SetActive(false);
                                freeKeyRemainingTime.gameObject.SetActive(true);

                                // Starts the countdown at once, without the dialog having to be
                                // reopened.
                                Timer.OnTimerInterval += HandleTimerUpdate;
                            }

                            // Written after the cycle check, so a finished cycle stores 0.
                            CloudSave.SetInt(CollectedFreeChestKeysKey, collectedKeys, Mathf.Max);

                            // Each successful video also reports one unit of progress to the
                            // player goal, with the FinishQuest trigger.
                            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<PlayerGoal>(1).AddParameter("trigger", PlayerGoal.TriggerType.FinishQuest));
                        }
                    }, AdLocation.General);
                });
            }
            else
            {
                CYVATRA.LevelEditor.UI.Dialogues.ErrorMessageDialogue.Instance.Show("ErrorDialog.NoChestKeysWarning");
            }
        }

        private void HandleTimerUpdate()
        {
            // If the label is no longer visible in the hierarchy, the handler only detaches
            // itself. OnEnable subscribes it again while the flag is still set.
            if (freeKeyRemainingTime.gameObject.activeInHierarchy)
            {
                DateTime currentTime = DateTime.Now;
                DateTime futureTime = PlayerPrefsManager.GetDateTime(FreeChectKeyTimestampKey);
                TimeSpan difference = futureTime - currentTime;

                // Example: 1 h 5 min 3 s left shows 01:05:03, and 42 min 7 s left shows 42:07.
                if (difference.TotalSeconds > 0)
                {
                    if (difference.TotalHours >= 1)
                    {
                        freeKeyRemainingTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
                    }
                    else
                    {
                        freeKeyRemainingTime.text = string.Format("{0:D2}:{1:D2}", difference.Minutes, difference.Seconds);
                    }
                }
                else
                {
                    // Time is up: restore the video button, clear the flag so the next OnEnable
                    // also shows the button, and stop ticking.
                    freeKeyVideoButton.SetActive(true);
                    freeKeyRemainingTime.gameObject.SetActive(false);
                    PlayerPrefsManager.SetBool(FreeChestCooldownActiveKey, false);
                    Timer.OnTimerInterval -= HandleTimerUpdate;
                }
            }
            else
            {
                Timer.OnTimerInterval -= HandleTimerUpdate;
            }
        }

        #endregion
    }
}
