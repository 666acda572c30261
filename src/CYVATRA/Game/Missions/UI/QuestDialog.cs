using System;
using CYVATRA.Game.Missions.Records;
using CYVATRA.UI.Dialogues;
using UnityEngine;

namespace CYVATRA.Game.Missions.UI
{
	/// <summary>
	/// The current mission: its description, progress and remaining time. Showing it pays the
	/// prizes of the goals reached and not collected yet.
	/// </summary>
	[AddComponentMenu("CYVATRA/UI/Dialogs/Quest Dialog")]
	public sealed class QuestDialog : AbstractDialog<QuestDialog>
	{
		[SerializeField]
		private UILabel descriptionLabel;

		[SerializeField]
		private UILabel progressLabel;

		[SerializeField]
		private UISlider progressBar;

		[SerializeField]
		private UILabel remainingTimeLabel;

		public bool Show(Action onHide = null)
		{
			return ShowInternal(onHide);
		}

		public override void UpdateData()
		{
			QuestRecord quest = QuestManager.CurrentQuest;
			if (!quest)
			{
				return;
			}
			if (descriptionLabel)
				descriptionLabel.text = quest.GetLocalizedDescription();
			if (progressLabel)
				progressLabel.text = quest.Progress + "/" + quest.TargetValue;
			if (progressBar)
				progressBar.value = quest.ProgressPercentage;
			if (remainingTimeLabel && quest.Controller)
				remainingTimeLabel.text = quest.Controller.GetRemainingTimeString();

			CollectReachedPrize(quest.MainGoal, quest.Progress);
			foreach (SubGoalRecord goal in quest.QuestGoals)
			{
				CollectReachedPrize(goal, quest.Progress);
			}
		}

		/// <summary>
		/// The progress bar jumps to the current progress (the debug console's +1/+5).
		/// </summary>
		public void AnimateDebugProgress()
		{
			UpdateData();
		}

		private static void CollectReachedPrize(SubGoalRecord goal, int progress)
		{
			if (goal && goal.Prize && !goal.PrizeCollected && goal.GetIsFinished(progress))
			{
				goal.CollectPrize();
			}
		}
	}
}
