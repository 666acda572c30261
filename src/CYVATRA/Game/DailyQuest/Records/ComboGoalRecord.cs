/*
 * Goal record for combo-style goals, where each report is the latest combo reached rather than an
 * increment.
 */
using CYVATRA.Game.DailyQuest.Goals;
using System.Runtime.Serialization;
using UnityEngine;

namespace CYVATRA.Game.DailyQuest.Records
{
	[System.Serializable]
	[DataContract]
	public sealed class ComboGoalRecord : DailyQuestGoalRecord
	{
		#region Constructors
		public ComboGoalRecord(DailyQuestRecord quest, ComboGoal goal) : base(quest, goal)
		{
		}
		#endregion

        #region DailyQuestGoalRecord Interface
        /// <summary>
        /// The lower clamp bound is the current progress, so only a higher report raises it and the
        /// best value is kept; with progress 3 and Value 5, reporting 2 leaves 3 and reporting 7
        /// gives 5.
        /// </summary>
        public override bool ReportProgress(int progress)
        {
            this.progress = Mathf.Clamp(progress, this.progress, Value);

            return true;
        }
        #endregion
    }
}
