/*
 * Saved state of one daily quest: its settings asset, its single goal record, seen and reward
 * flags, the repetition cycle and a cooldown end time. The goal record is built by the settings'
 * goal asset at construction, or replaced on demand by CreateOrLoadGoalRecord. Setters of Visited,
 * IsRewardCollected and CooldownEndTimestamp raise DailyQuestChangedEvent so listeners can
 * refresh. GetLocalizedDescription combines the localized settings text with token values read
 * from the goal record.
 */
using System;

using elbeRo.EventSystems;
using elbeRo.Database;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Serialization;
using CYVATRA.Events.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using UnityEngine;
using System.Runtime.Serialization;
using CYVATRA.Game.DailyQuest;

namespace CYVATRA.Game.DailyQuest.Records
{
    [System.Serializable]
    [DataContract]
    public sealed class DailyQuestRecord : SerializedUnique
    {
        #region SerializeFields
        /// <summary>
        /// Stored as an AssetRef and converted to and from DailyQuestSettings in the constructor
        /// and the DailyQuestSettings property.
        /// </summary>
        [SerializeField]
        [DataMember]
        private AssetRef<DailyQuestSettings> quest;

        /// <summary>
        /// A quest carries one goal record; TryGetGoalRecord compares only against this one.
        /// </summary>
        [SerializeField]
        [DataMember]
        private DailyQuestGoalRecord questGoal;

        [SerializeField]
        [DataMember]
        private bool visited = false;
        
        /// <summary>
        /// Number of earlier repetitions; goal records use it to scale their target Value.
        /// </summary>
        [SerializeField]
        [DataMember]
        private int cycles = 0;

        /// <summary>
        /// DateTime.MinValue lies before any current time, so a new quest starts with no cooldown.
        /// </summary>
        [SerializeField]
        [DataMember]
        private DateTime cooldownEndTimestamp = DateTime.MinValue;

        [SerializeField]
        [DataMember]
        private bool rewardCollected = false;
        #endregion
        #region NonSerializedFields

        /// <summary>
        /// Runtime-only link, not saved, so it is unset after loading until assigned again.
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        private DailyQuestController controller;
        #endregion

        #region Constructors
        public DailyQuestRecord(DailyQuestSettings questSettings, int cycles = 0)
        {
            this.quest = questSettings;
            this.cycles = cycles;

            // The goal asset builds the matching record type with the cycle count; a null result
            // leaves questGoal unset.
            DailyQuestGoalRecord result = questSettings.Goal.CreateRecord(this, cycles);

            if (result)
            {
                questGoal = result;
            }
        }
        #endregion

        #region Properties
        [IgnoreDataMember]
        public DailyQuestSettings DailyQuestSettings
        {
            get
            {
                return this.quest;
            }
        }

        [IgnoreDataMember]
        public bool Visited
        {
            get
            {
                return this.visited;
            }
            
            set
            {
                // The event is sent only when the flag actually changes.
                if(this.visited != value)
                {
                    this.visited = value;

                    EventSystem.Instance.SendEvent<DailyQuestChangedEvent>((e) =>
                    {
                        e.Quest = this;
                    });
                }
            }
        }

        [IgnoreDataMember]
        public DailyQuestController Controller
        {
            get
            {
                return this.controller;
            }

            set
            {
                this.controller = value;
            }
        }

        [IgnoreDataMember]
        public int Cycles
        {
            get
            {
                return this.cycles;
            }
        }

        [IgnoreDataMember]
        public DateTime CooldownEndTimestamp
        {
            get
            {
                return this.cooldownEndTimestamp;
            }

            set
            {
                // Unlike the flag setters, every assignment sends the event, even with an
                // unchanged time.
                this.cooldownEndTimestamp = value;

                EventSystem.Instance.SendEvent<DailyQuestChangedEvent>((e) =>
                {
                    e.Quest = this;
                });
            }
        }

        [IgnoreDataMember]
        public bool IsRewardCollected
        {
            get
            {
                return this.rewardCollected;
            }

            set
            {
                if(this.rewardCollected != value)
                {
                    this.rewardCollected = value;

                    EventSystem.Instance.SendEvent<DailyQuestChangedEvent>((e) =>
                    {
                        e.Quest = this;
                    });
                }
            }
        }
        #endregion

        #region Functions
        public bool GetIsSucceeded()
        {
            return this.questGoal.GetIsFinished();
        }

        public bool GetIsWaitingForCooldown() 
        {
            // Compared with local DateTime.Now, so stored end times must be in local time.
            return this.cooldownEndTimestamp > DateTime.Now;
        }

        public bool TryGetGoalRecord(AbstractDailyQuestGoal goal, out DailyQuestGoalRecord record)
        {
            record = null;

            // A goal belongs to this quest only when its Id equals the asset id recorded in the
            // goal record.
            if(this.questGoal.AssetId == goal.Id)
            {
                record = this.questGoal;

                return true;
            }

            return false;
        }

        public DailyQuestGoalRecord CreateOrLoadGoalRecord(AbstractDailyQuestGoal goal)
        {
            DailyQuestGoalRecord record;

            // A goal that does not match gets a fresh record at cycle 0 that replaces the current
            // one, and the old progress is dropped.
            if(TryGetGoalRecord(goal, out record) == false)
            {
                record = goal.CreateRecord(this, 0);

                this.questGoal = record;
            }

            return record;
        }

        public string GetLocalizedDescription()
        {
            // Starts from the localized description and substitutes each non-null token whose
            // target goal matches this quest's goal record; tokens for other goals leave their
            // placeholder in the text.
            string description = Localizer.Get(this.DailyQuestSettings.Description, null);
            int tokenCount = this.DailyQuestSettings.Tokens.Count;

            for (int i = 0; i < tokenCount; ++i)
            {
                CYVATRA.Game.DailyQuest.Tokens.AbstractToken token = this.DailyQuestSettings.Tokens[i];

                if(token != null)
                {
                    DailyQuestGoalRecord goalRecord = null;

                    if(TryGetGoalRecord(token.TargetGoal, out goalRecord))
                    {
                        description = description.Substitute(token.Token, token.GetValue(goalRecord));
                    }
                }
            }

            return description;
        }
        #endregion
    }
}
