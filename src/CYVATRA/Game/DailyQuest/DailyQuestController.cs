/*
 * Binds one quest record to the controller for its settings' goal and turns progress events into
 * record updates. The constructor links record and controller both ways. ReportProgress filters
 * progress through the goal controller, updates the goal record, then sends change and success
 * events and saves the player. Dispose breaks the link so the record can receive a new controller.
 */
using elbeRo.EventSystems;
using elbeRo.Serialization;

using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest.Controller;
using CYVATRA.Game.DailyQuest.Records;

using System;

using UnityEngine;

namespace CYVATRA.Game.DailyQuest
{
    public class DailyQuestController : IDisposable
    {
        private IDailyQuestGoalController goalController;

        public DailyQuestController(DailyQuestRecord questRecord)
        {
            Record = questRecord;
            // DailyQuestManager reads Record.Controller so it does not make a second controller
            // for the same record.
            Record.Controller = this;

            // A quest without a goal gets no goal controller, and ReportProgress then never
            // reports anything for it.
            if (questRecord.DailyQuestSettings.Goal != null)
            {
                goalController =
                    questRecord.DailyQuestSettings.Goal
                        .CreateController(questRecord, questRecord.CreateOrLoadGoalRecord(questRecord.DailyQuestSettings.Goal));
            }
        }
        
        public DailyQuestRecord Record { get; private set; }

        /// <summary>
        /// These operators let a controller be used as a bool and in if conditions, true only for a
        /// non-null reference; DailyQuestManager.AddQuest relies on this conversion.
        /// </summary>
        public static implicit operator bool(DailyQuestController obj)
        {
            return !(ReferenceEquals(obj, null));
        }

        public static bool operator true(DailyQuestController obj)
        {
            return !(ReferenceEquals(obj, null));
        }

        public static bool operator false(DailyQuestController obj)
        {
            return ReferenceEquals(obj, null);
        }
        public void Dispose()
        {
            if (goalController != null)
                goalController = null;
            if (Record)
                Record.Controller = null;
        }
        
        public ReportProgressResult ReportProgress(DailyQuestProgress progress)
        {
            ReportProgressResult result = ReportProgressResult.None;

            // A quest that has already succeeded ignores further progress and returns None.
            if (!Record.GetIsSucceeded())
            {
                if (goalController != null && goalController.CheckProgressEvent(progress))
                {
                    Debug.LogFormat("QuestGoalRecord.ReportProgress: progress reported: {0}, progress: {1}", progress.GoalType.Name, progress.Progress);
                    goalController.Record.ReportProgress(progress.Progress);
                    result |= ReportProgressResult.Reported;

                    if (goalController.Record.GetIsFinished())
                    {
                        result |= ReportProgressResult.GoalFinished;
                    }
                }

                // result is non-None only when progress was reported, so the event, the save and
                // the success check run once per accepted report.
                if (result != ReportProgressResult.None)
                {
                    EventSystem.Instance.SendEvent<DailyQuestChangedEvent>(@event => @event.Quest = Record);

                    LocalPlayer.Instance.Save();

                    // The success event is sent after the save call that stores the completing
                    // progress.
                    if (Record.GetIsSucceeded())
                    {
                        EventSystem.Instance.SendEvent<DailyQuestSucceededEvent>(@event => @event.Quest = Record);
                    }
                }
            }

            return result;
        }
    }
}
