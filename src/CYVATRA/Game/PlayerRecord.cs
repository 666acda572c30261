/*
 * Saved player state that owns the database of active daily quests.
 */
using System.Runtime.Serialization;
using elbeRo.Serialization;
using CYVATRA.Game.DailyQuests.Records;
using UnityEngine;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Game.Costumes;

namespace CYVATRA.Game
{
    [System.Serializable]
    [DataContract]
    public sealed class PlayerRecord : SerializedUnique
    {
        #region SerializeFields
        [SerializeField]
        [DataMember]
        private DailyQuestRuntimeDatabase quests = new DailyQuestRuntimeDatabase();
        #endregion

        #region Properties
 
        [IgnoreDataMember]
        public DailyQuestRuntimeDatabase ActiveQuests
        {
            get
            {
                return this.quests;
            }
        }
        #endregion

        #region Functions
        public bool AddQuest(DailyQuestRecord quest)
        {
            // The && short-circuits, so Add is called only when no active quest shares the new
            // quest's chain; either failure returns false.
            return ActiveQuests.CanAddQuest(quest) && ActiveQuests.Add(quest);
        }
        #endregion
    }
}
