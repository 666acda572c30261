/*
 * Description token whose constant value is an integer.
 */
using CYVATRA.Game.DailyQuest.Records;
using UnityEngine;

namespace CYVATRA.Game.DailyQuest.Tokens
{
	public sealed class IntToken : AbstractToken
    {
        #region SerializeFields
        [SerializeField]
        private int value;
        #endregion

        #region AbstractToken Interface
        public override string GetValue(DailyQuestGoalRecord record)
        {
            // A constant token ignores the record and returns its stored integer as text.
            return constant ? this.value.ToString() : this.GetPropertyValue(record);
        }
        #endregion
    }
}
