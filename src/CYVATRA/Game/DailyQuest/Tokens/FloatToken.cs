/*
 * Description token whose constant value is a float.
 */
using CYVATRA.Game.DailyQuest.Records;
using UnityEngine;

namespace CYVATRA.Game.DailyQuest.Tokens
{
	public sealed class FloatToken : AbstractToken
    {
        #region SerializeFields
        [SerializeField]
        private float value;
        #endregion

        #region AbstractToken Interface
        public override string GetValue(DailyQuestGoalRecord record)
        {
            // float.ToString uses the current culture, so the decimal separator follows the
            // device's culture.
            return constant ? this.value.ToString() : this.GetPropertyValue(record);
        }
        #endregion
    }
}
