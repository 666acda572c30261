/*
 * Static owner of the live DailyQuestController list. Initialize seeds the first quest of every
 * chain when the player has no active quests, finishes collected quests whose cooldown has ended,
 * and creates a controller for each active quest. Later quests enter through AddQuest and leave
 * through RemoveQuest or Shutdown. ReportQuestProgress sends one progress event to every
 * controller and then returns the pooled event.
 */
using System.Collections.Generic;

using elbeRo.EventSystems;
using elbeRo.Pooling;
using elbeRo.Singleton;

using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.LevelEditor;

using UnityEngine;

namespace CYVATRA.Game.DailyQuest
{
    public sealed class DailyQuestManager : AbstractSingleton<DailyQuestManager>
    {
        /// <summary>
        /// Holds only controllers made by CreateController, each linked to its record until
        /// disposed.
        /// </summary>
        private static List<DailyQuestController> questControllers = new List<DailyQuestController>();

        public static void Initialize()
        {
            if (LocalPlayer.Instance.Record.ActiveQuests.Count == 0)
                StartAllQuestChains();

            // A collected quest whose cooldown ran out while the game was closed is finished, as its
            // row's timer would have done, so the next quest of its chain comes.
            foreach (var quest in LocalPlayer.Instance.Record.ActiveQuests.FindAll(q => q.IsRewardCollected && !q.GetIsWaitingForCooldown()))
                LocalPlayer.Instance.FinishQuest(quest, false);

            foreach (var quest in LocalPlayer.Instance.Record.ActiveQuests)
            {
                CreateController(quest);
            }
        }
        
        public static void Shutdown()
        {
            // Walks from the end so RemoveAt never shifts an entry that has not been visited yet.
            int index = questControllers.Count;

            while (--index >= 0)
            {
                var controller = questControllers[index];
                controller.Dispose();
                questControllers.RemoveAt(index);
            }
        }

        public static bool AddQuest(DailyQuestRecord questRecord)
        {
            // The controller converts to bool: false when the record already had a controller and
            // none was made.
            return CreateController(questRecord);
        }

        public static bool RemoveQuest(DailyQuestController controller)
        {
            bool result = questControllers.Remove(controller);

            // Only a controller found in the list is disposed; an unknown one is left untouched.
            if (result)
                controller.Dispose();

            return result;
        }
        
        public static ReportProgressResult ReportQuestProgress(DailyQuestProgress progress)
        {
            ReportProgressResult result = ReportProgressResult.None;

            for (int i = 0; i < questControllers.Count; i++)
            {
                var controller = questControllers[i];
                // Flags from all controllers are ORed, so the result tells whether any quest took
                // the progress or finished a goal.
                result |= controller.ReportProgress(progress);
            }

            // The progress goes back to the pool after all controllers have seen it, so callers
            // must not use it afterwards.
            ObjectPoolManager.ReturnObject(progress);

            return result;
        }
        
        public static void StartAllQuestChains()
        {
            int maxChains = DailyQuestDatabase.GetNumberOfQuestChains();

            for(int i = 0; i < maxChains; i++)
            {
                StartQuestChain(i);
            }
        }

        public static bool StartQuestChain(int index)
        {
            // A chain starts only if none of its quests is active and it has a first quest;
            // otherwise this returns false.
            var existingRecord = LocalPlayer.Instance.Record.ActiveQuests.FindFirst(q => q.DailyQuestSettings.Chain == index);

            if (!existingRecord)
            {
                DailyQuestSettings quest = DailyQuestDatabase.GetQuestAt(index, 0);

                if (quest)
                {
                    return LocalPlayer.Instance.AcceptQuest(new DailyQuestRecord(quest));
                }
            }

            return false;
        }

        private static DailyQuestController CreateController(DailyQuestRecord record)
        {
            DailyQuestController result = null;

            // A record that already has a controller yields null, which keeps one controller per
            // record.
            if (record.Controller == null)
            {
                result = new DailyQuestController(record);
                questControllers.Add(result);
            }

            return result;
        }
    }
}
