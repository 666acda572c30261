/*
 * Serializable handle to a daily quest record that can be stored in place of the record itself and
 * resolved later through the local player's active quest database. Implicit conversions let code
 * pass records and handles interchangeably.
 */
using System;
using System.Runtime.Serialization;

using elbeRo.EventSystems;
using elbeRo.Pooling;
using elbeRo.Serialization;
using CYVATRA.Database;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuest
{
    [System.Serializable]
    [DataContract]
    public sealed class DailyQuestRecordRef : AbstractRecordRef<DailyQuestRecord>
    {
        #region Constructors
        public DailyQuestRecordRef() : base()
        {

        }

        public DailyQuestRecordRef(DailyQuestRecord record) : base(record)
        {

        }

        public DailyQuestRecordRef(string guid) : base(guid)
        {

        }
        #endregion

        #region AbstractRecordRef Interface
        /// <summary>
        /// Resolves a guid against LocalPlayer.Instance.Record.ActiveQuests, so this only finds
        /// quests still held by the local player's active database.
        /// </summary>
        protected override DailyQuestRecord FindRecord(string guid)
        {
            return LocalPlayer.Instance.Record.ActiveQuests.GetByGUID(guid);
        }
        #endregion

        public static implicit operator DailyQuestRecordRef(DailyQuestRecord quest)
        {
            return new DailyQuestRecordRef(quest);
        }

        public static implicit operator DailyQuestRecord(DailyQuestRecordRef reference)
        {
            return reference.Record;
        }
    }
}
