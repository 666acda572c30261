/*
 * Saved progress for the goal of one daily quest, tied to its goal asset by id and to its quest
 * through a record reference. The target Value is not stored but recomputed from the quest's
 * settings and cycle count, so progress is clamped and finish is judged against the scaled target.
 * Subclasses override ReportProgress to change how reports add up.
 */
using System;
using System.Diagnostics;
using elbeRo.Serialization;
using CYVATRA.Game.DailyQuest.Goals;
using UnityEngine;
using System.Runtime.Serialization;
using CYVATRA.Game.DailyQuest;

namespace CYVATRA.Game.DailyQuest.Records
{
    [System.Serializable]
    [DataContract]
    public class DailyQuestGoalRecord : SerializedUnique
    {
        #region SerializeFields
        /// <summary>
        /// Id of the goal asset this record was made for; DailyQuestRecord.TryGetGoalRecord matches
        /// goals against it.
        /// </summary>
        [SerializeField]
        [DataMember]
        private string assetId;

        /// <summary>
        /// Protected so subclasses such as ComboGoalRecord can apply their own reporting rule.
        /// </summary>
        [SerializeField]
        [DataMember]
        protected int progress = 0;

        /// <summary>
        /// Back link to the owning quest kept as a DailyQuestRecordRef, whose FindRecord looks the
        /// quest up in the local player's active quests.
        /// </summary>
        [SerializeField]
        [DataMember]
        private DailyQuestRecordRef dailyQuestRef = new DailyQuestRecordRef();
        #endregion

        #region Constructors
        public DailyQuestGoalRecord(DailyQuestRecord quest, CYVATRA.Game.DailyQuest.Goals.AbstractDailyQuestGoal goal)
        {
            this.assetId = goal.Id;

            this.DailyQuestRecord = quest;
        }
        #endregion

        #region Properties
        [IgnoreDataMember]
        public string AssetId
        {
            get
            {
                return this.assetId;
            }
        }

        [IgnoreDataMember]
        public DailyQuestRecord DailyQuestRecord
        {
            get
            {
                return this.dailyQuestRef.Record;
            }

            set
            {
                this.dailyQuestRef.Record = value;
            }
        }

        [IgnoreDataMember]
        public int Progress
        {
            get
            {
                return this.progress;
            }
        }

        [IgnoreDataMember]
        public int Value
        {
            get
            {
                // Target grows with each repetition: with goal value 10, Repeat set, Multiplier
                // 1.2 and 2 cycles, the loop gives 10 × 1.2 × 1.2 = 14.4, rounded to 14; with
                // Repeat off the goal value is used as is.
                CYVATRA.Game.DailyQuest.Goals.AbstractDailyQuestGoal questGoal = this.DailyQuestRecord.DailyQuestSettings.Goal;

                // Unity object test, so a missing or destroyed goal asset gives a target of 0.
                if (questGoal)
                {
                    float value = questGoal.Value;

                    int cycles = this.DailyQuestRecord.Cycles;

                    while (this.DailyQuestRecord.DailyQuestSettings.Repeat && cycles-- > 0)
                    {
                        value *= this.DailyQuestRecord.DailyQuestSettings.Multiplier;
                    }

                    return Mathf.RoundToInt(value);
                }

                return 0;
            }
        }
        #endregion

        #region Functions
        public bool GetIsFinished()
        {
            // A target of 0 counts as finished for any non-negative progress.
            return (this.progress >= this.Value);
        }
        #endregion

        #region DailyQuestGoalRecord Interface
        public virtual bool ReportProgress(int progress)
        {
            // Reports are increments clamped to 0..Value; with progress 4 and Value 5, reporting 3
            // gives 5, and a report of -12 gives 0.
            this.progress = Mathf.Clamp(this.progress + progress, 0, this.Value);

            return true;
        }
        #endregion

        #region DailyQuestGoalRecord Cheats
        /// <summary>
        /// Calls to these helpers are dropped by the compiler unless DEVELOPER_CONSOLE is defined.
        /// </summary>
        [Conditional("DEVELOPER_CONSOLE")]
        public void Restart()
        {
            this.progress = 0;
        }

        [Conditional("DEVELOPER_CONSOLE")]
        public void Succeed()
        {
            this.progress = this.Value;
        }
        #endregion
    }
}
