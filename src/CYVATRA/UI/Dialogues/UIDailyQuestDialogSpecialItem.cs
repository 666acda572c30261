/*
 * Daily-quest list entry whose progress is drawn as a row of sprites. UpdateData binds a record,
 * colors one sprite per progress step, spawns a pooled effect when progress changes, and shows the
 * finish button once the quest has succeeded. Clicking finish hands the quest to
 * LocalPlayer.Instance.FinishQuest, and returning to the pool unbinds it.
 */
using System;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.AssetVerifier.Attributes;
using CYVATRA.Shop.Packages.Unlockables;
using elbeRo.Serialization;
using CYVATRA.Game.DailyQuest.Records;
using elbeRo.Pooling;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Dialogs/Daily Quests Dialog Special Item")]
    public sealed class UIDailyQuestDialogSpecialItem : AbstractDailyQuestDialogItem
    {
        /// <summary>
        /// Static, so it holds the result of whichever instance updated last.
        /// </summary>
        public static bool IsQuestSucceeded { get; private set; }

        [SerializeField]
        private UISprite[] progressObjects;

        [SerializeField, VerifyNotNull]
        private GameObject keyRewardEffect;

        /// <summary>
        /// Progress seen on the previous update; the flag below makes the first change only record
        /// it, without spawning an effect.
        /// </summary>
        private int lastProgress = 0;
        private bool lastProgressInitialized = false;

        public override void UpdateData(DailyQuestRecord questRecord)
        {
            // A record that tests false leaves the item unchanged.
            if (questRecord)
            {
                UpdateInternal(questRecord);
            }
        }

        private void UpdateInternal(DailyQuestRecord questRecord)
        {
            // Removing and then adding keeps exactly one subscription, however often the item is
            // updated.
            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;
            UIEventListener.Get(finishQuestButton).onClick += HandleFinishQuestButtonClickEvent;

            questRecord.Visited = true;
            Quest = questRecord;

            if (questImage)
            {
                questImage.ApplySerializedSprite(questRecord.DailyQuestSettings.Image, true, false);
            }


            var goal = questRecord.DailyQuestSettings.Goal;
            DailyQuestGoalRecord record;
            questRecord.TryGetGoalRecord(goal, out record);

            var progress = record.Progress;

            // Change progress object color to grey if not achieved, show white if achieved.
            if (progressObjects != null)
            {
                for (int i = 0; i < progressObjects.Length; i++)
                {
                    // Objects below progress are white and the rest gray; progress 2 of 3 gives
                    // white, white, gray.
                    progressObjects[i].color = (i < progress) ? UnityEngine.Color.white : UnityEngine.Color.gray; ;
                }

                if (lastProgress != progress)
                {
                    if (lastProgressInitialized)
                    {
                        // The effect spawns on the newest filled object, index progress - 1.
                        // Moving from 2 to 3 spawns it on index 2, and a drop to 0 spawns nothing.
                        if (progress - 1 >= 0)
                        {
                            GameObjectPool.Instantiate(keyRewardEffect, progressObjects[progress - 1].cachedTransform, progressObjects[progress - 1].cachedTransform.position, null);
                        }
                    }
                    else
                    {
                        lastProgressInitialized = true;
                    }

                    lastProgress = progress;
                }
            }

            IsQuestSucceeded = Quest.GetIsSucceeded();
            finishQuestButton.SetActive(IsQuestSucceeded);
        }

        private void HandleFinishQuestButtonClickEvent(GameObject button)
        {
            // Unsubscribes before finishing so a second click cannot finish the quest again.
            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;

            LocalPlayer.Instance.FinishQuest(Quest, true);
        }

        protected override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            // Pooled instances leave with no handler, so a reused item starts unbound.
            UIEventListener.Get(finishQuestButton).onClick -= HandleFinishQuestButtonClickEvent;
        }
    }
}
