/*
 * Description token whose constant value is a string.
 */
using CYVATRA.Game.DailyQuest.Records;
using UnityEngine;

namespace CYVATRA.Game.DailyQuest.Tokens
{
	public sealed class StringToken : AbstractToken
	{
        #region SerializeFields
        [SerializeField]
        private string value;
        #endregion

        #region AbstractToken Interface
        public override string GetValue(DailyQuestGoalRecord record)
        {
            // For a constant token the stored string is returned as is; the record is not read.
            return constant ? this.value.ToString() : this.GetPropertyValue(record);
        }
        #endregion
    }
}
