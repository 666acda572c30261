/*
 * Draws one daily quest row and switches it between the active quest view and a cooldown
 * countdown. UpdateData waits for any running tween to finish before it applies a record, so a
 * refresh that arrives mid-animation does not cut the animation short. An active quest shows its
 * image, text, progress and reward. Once the quest has succeeded, a finish button starts the
 * quest's cooldown on the player. During the cooldown the row ticks on the dialog's shared Timer
 * and offers a rewarded video to end the cooldown early; when time runs out, the row tweens out
 * and finishes the quest.
 */
using System;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI.Transition;
using elbeRo.Localization;
using elbeRo.UI;
using elbeRo.UI.Transition;
using CYVATRA.Ads;
using CYVATRA.Game.DailyQuest.Records;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Dialogs/Daily Quests Dialog Item")]
    public sealed class UIDailyQuestsDialogItem : AbstractDailyQuestDialogItem
    {
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UISprite background;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull][Header("Active Quest")]
        private GameObject activeQuestObjectContainer;

        [SerializeField]
        private UILabel descriptionLabel;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel progressLabel;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel rewardAmountLabel;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject questSucceededCheck;

        [SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull][Header("Quest Countdown")]
        private GameObject questCountdownObjectContainer;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private UILabel countdownLabel;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private GameObject watchVideoButton;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull][Header("Transitions")]
        private WidgetColorTransition colorTransition;

        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        private PositionTransition positionTransition;

        /// <summary>
        /// Pending wait started by UpdateData. Only one is kept, so a newer refresh replaces an
        /// older one.
        /// </summary>
        private elbeRo.General.Coroutine waitCoroutine;

        /// <summary>
        /// Set while a tween in or out is running. It is cleared by the color transition's
        /// completion callback, not by the position transition.
        /// </summary>
        private bool isTweening;

        private void OnDisable()
        {
            // Stops a pending wait so it cannot apply a record to a disabled row; the next
            // UpdateData starts a fresh one.
            if (waitCoroutine)
            {
                waitCoroutine.KillCoroutine();
                waitCoroutine = null;
            }
        }

        private void OnDestroy()
        {
            // The row may still be subscribed to the static Timer, which outlives this object.
            UIDailyQuestsDialog.Timer.OnTimerInterval -= HandleCooldownTimerUpdate;
        }

        public override void UpdateData(DailyQuestRecord questRecord)
        {
            // The older wait is killed rather than allowed to finish, so only the latest record is
            // applied.
            if (waitCoroutine)
            {
                waitCoroutine.KillCoroutine();
            }

            waitCoroutine = elbeRo.General.Coroutine.WaitWhile(() =>
            {
                return isTweening;
            }, () =>
            {
                waitCoroutine = null;

                // Uses the record's conversion to bool: a record that converts to false hides the
                // row and skips the rest.
                gameObject.SetActive(questRecord);

                if (questRecord)
                {
                    UpdateInternal(questRecord);
                }
            });
        }

        private void UpdateInternal(DailyQuestRecord questRecord)
        {
            // The first time a record reaches a row, the row animates in. Visited is set below, so
            // later refreshes show the record without the animation.
            if (!questRecord.Visited)
            {
                isTweening = true;

                colorTransition.TweenIn(onCompleted: (t) => isTweening = false);
                positionTransition.TweenIn();
            }

            // Removing before adding keeps exactly one subscription, however often UpdateData
            // runs.
            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;
            UIEventListener.Get(finishQuestButton).onClick += HandleFinishQuestButtonClickEvent;

            questRecord.Visited = true;
            Quest = questRecord;

            if (!questRecord.GetIsWaitingForCooldown())
            {
                activeQuestObjectContainer.SetActive(true);
                questCountdownObjectContainer.SetActive(false);

                if (questImage)
                {
                    questImage.ApplySerializedSprite(questRecord.DailyQuestSettings.Image);
                }

                if (descriptionLabel)
                {
                    descriptionLabel.text = questRecord.GetLocalizedDescription();
                }

                DailyQuestGoalRecord goal;
                // The goal record for the quest's configured goal supplies the progress and target
                // counts shown in the progress label.
                questRecord.TryGetGoalRecord(questRecord.DailyQuestSettings.Goal, out goal);

                bool isSucceeded = Quest.GetIsSucceeded();

                // Example: a succeeded quest with its reward not collected shows the finish button
                // and the check. A succeeded, collected quest shows only the check. A quest that
                // has not succeeded shows the progress label instead.
                finishQuestButton.SetActive(isSucceeded && !Quest.IsRewardCollected);
                questSucceededCheck.SetActive(isSucceeded);

                if (progressLabel)
                {
                    progressLabel.gameObject.SetActive(!isSucceeded);

                    // Checked after the SetActive above, so the text is only built when the label
                    // is actually showing.
                    if (progressLabel.cachedGameObject.IsActive())
                    {
                        progressLabel.text = string.Format("{0}/{1}", goal.Progress, goal.Value);
                    }
                }

                if (rewardAmountLabel)
                {
                    rewardAmountLabel.text = Quest.DailyQuestSettings.PrizeAmount.ToString();
                }
            }
            else
            {
                activeQuestObjectContainer.SetActive(false);
                questCountdownObjectContainer.SetActive(true);

                // The same remove-then-add pattern keeps one timer subscription and one click
                // subscription per row across repeated refreshes.
                UIDailyQuestsDialog.Timer.OnTimerInterval -= HandleCooldownTimerUpdate;
                UIDailyQuestsDialog.Timer.OnTimerInterval += HandleCooldownTimerUpdate;

                UIEventListener.Get(watchVideoButton).onClick -= HandleWatchVideoButtonClickEvent;
                UIEventListener.Get(watchVideoButton).onClick += HandleWatchVideoButtonClickEvent;
            }
        }

        #region Buttons

        private void HandleFinishQuestButtonClickEvent(GameObject button)
        {
            // Detached first so a second tap cannot start the cooldown twice. UpdateInternal
            // attaches it again on the next refresh.
            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;

            LocalPlayer.Instance.StartQuestCooldown(Quest);
        }

        #endregion

        #region Timer

        private void HandleCooldownTimerUpdate()
        {
            DateTime currentTime = DateTime.Now;
            // The end time lives on the quest record, so the watch video handler can shorten the
            // cooldown just by overwriting it.
            DateTime futureTime = Quest.CooldownEndTimestamp;
            TimeSpan difference = futureTime - currentTime;

            if (difference.TotalSeconds > 0)
            {
                string text = Localizer.Get("QuestDialog.QuestCooldownText");
                string remainingTime = string.Empty;

                // Example: 2 h 0 min 9 s gives 02:00:09 and 59 min 59 s gives 59:59. The result
                // replaces the REMAINING_TIME placeholder in the localized text.
                if (difference.TotalHours >= 1)
                {
                    remainingTime = string.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
                }
                else
                {
                    remainingTime = string.Format("{0:D2}:{1:D2}", difference.Minutes, difference.Seconds);
                }

                text = text.Substitute(new System.Collections.Generic.Dictionary<string, string>
                {
                    { "{REMAINING_TIME}", remainingTime },
                });

                countdownLabel.text = text;
            }
            else
            {
                // Unsubscribed first, so this branch runs only once per cooldown.
                UIDailyQuestsDialog.Timer.OnTimerInterval -= HandleCooldownTimerUpdate;

                // Any UpdateData call that arrives while the row tweens out waits until the tween
                // ends before it applies its record.
                isTweening = true;

                colorTransition.TweenOut(onCompleted: (t) => isTweening = false);
                positionTransition.TweenOut();

                LocalPlayer.Instance.FinishQuest(Quest, false);
            }
        }

        #endregion

        #region Watch Ad to Finish

        private void HandleWatchVideoButtonClickEvent(GameObject button)
        {
            UIParentalGate.Instance.ShowIOS("SkipQuestCooldownVideo", false, null, null, () =>
            {
                AdsManager.ShowRewardedVideo((success) =>
                {
                    if (success)
                    {
                        UIEventListener.Get(watchVideoButton).onClick -= HandleWatchVideoButtonClickEvent;
                        // Setting the end time to now makes the next timer tick find no time left
                        // and finish the quest through the normal cooldown path. The click handler
                        // is removed just before, so the video cannot be claimed twice.
                        Quest.CooldownEndTimestamp = DateTime.Now;
                    }
                }, AdLocation.General);
            });
        }

        #endregion

        /// <summary>
        /// Drops the click and timer handlers so a pooled row cannot act on its old quest.
        /// </summary>
        protected override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;
            UIDailyQuestsDialog.Timer.OnTimerInterval -= HandleCooldownTimerUpdate;
        }
    }
}
