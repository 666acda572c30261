/*
 * Runtime collection of the player's active daily quest records that also counts, per settings Id,
 * how many times a quest has been removed. GetQuestCycles exposes that count as the cycle number
 * for the next instance of a repeating quest. The other methods scan the records to find one by
 * settings asset or chain, to flag unvisited quests or unclaimed rewards, and to refuse a quest
 * whose chain is already active.
 */
using elbeRo.EventSystems;
using elbeRo.Database;
using CYVATRA.Events.DailyQuest;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuests.Records
{
	[System.Serializable]
    [DataContract]
	public sealed class DailyQuestRuntimeDatabase : RuntimeDatabase<DailyQuestRecord>
	{
        #region SerializeFields
        /// <summary>
        /// Maps a settings Id to the number of times a quest with those settings has been removed.
        /// </summary>
        [SerializeField]
        [DataMember]
        private Dictionary<string, int> questRepetitions = new Dictionary<string, int>();
        #endregion

        #region Constructors
        public DailyQuestRuntimeDatabase(DailyQuestRuntimeDatabase rhs) : base(rhs)
        {
            // The counts are copied into a new dictionary, so changes to the copy do not touch the
            // source.
            this.questRepetitions = new Dictionary<string, int>(rhs.questRepetitions);
        }

        public DailyQuestRuntimeDatabase() : base()
        {

        }
        #endregion

        #region Serialization Callbacks
        [OnDeserialized]
        void OnDeserialized(StreamingContext sc)
        {
            // DataContract deserialization skips field initializers, so a save without this member
            // leaves it null; this puts back an empty map.
            if(this.questRepetitions == null)
            {
                this.questRepetitions = new Dictionary<string, int>();
            }
        }
        #endregion

        #region Functions
        public bool TryGetByQuestSettings(DailyQuestSettings questSetting, out DailyQuestRecord questRecord)
        {
            questRecord = null;

            // Returns the first record using the given settings; records whose settings asset is
            // missing are logged and skipped.
            foreach (DailyQuestRecord record in this)
            {
                if(record.DailyQuestSettings)
                {
                    if(record.DailyQuestSettings == questSetting)
                    {
                        questRecord = record;

                        return true;
                    }
                }
                else
                {
                    Debug.LogError("There is an animal quest the quest runtime database that does not map to an asset.");
                }
            }

            return false;
        }

        public bool HasNewQuests()
        {
            foreach (DailyQuestRecord record in this)
            {
                if (record.Visited == false)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasSucceededQuestsWithPendingRewards()
        {
            foreach (DailyQuestRecord record in this)
            {
                if(record.GetIsSucceeded() && record.IsRewardCollected == false)
                {
                    return true;
                }
            }

            return false;
        }

        public bool CanAddQuest(DailyQuestRecord questRecord)
        {
            // Any active quest in the same chain blocks the new one, including another instance of
            // the same quest.
            foreach (DailyQuestRecord r in this)
            {
                if (r.DailyQuestSettings.Chain == questRecord.DailyQuestSettings.Chain)
                {
                    return false;
                }
            }

            return true;
        }

        public DailyQuestRecord GetQuest(int chain)
        {
            foreach (DailyQuestRecord r in this)
            {
                // Returns the first active record in the chain, or null if there is none.
                if (r.DailyQuestSettings.Chain == chain)
                {
                    return r;
                }
            }

            return null;
        }
        #endregion

        #region RuntimeDatabase Interface
        public override bool Remove(DailyQuestRecord record)
        {
            // The count rises before the base removal and whatever it returns; removing the same
            // quest twice makes GetQuestCycles return 2.
            if (this.questRepetitions.ContainsKey(record.DailyQuestSettings.Id))
            {
                ++this.questRepetitions[record.DailyQuestSettings.Id];
            }
            else
            {
                this.questRepetitions.Add(record.DailyQuestSettings.Id, 1);
            }

            return base.Remove(record);
        }

        public int GetQuestCycles(DailyQuestSettings settings)
        {
            int count = 0;

            // Settings never removed yield 0.
            if (this.questRepetitions.TryGetValue(settings.Id, out count))
            {
                return count;
            }

            return 0;
        }
        #endregion
    }
}
