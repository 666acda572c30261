using System;
using UnityEngine;
using elbeRo.Platform.Social.Achievements;
using elbeRo.Singleton;

namespace CYVATRA
{
	/// <summary>
	/// The game's achievements and their progress. There is no social service here: a report is
	/// kept on the achievement and printed.
	/// </summary>
	public class CYVATRAAchievementsManager : MonoBehaviourSingleton<CYVATRAAchievementsManager>, IAchievementsManager
	{
		[SerializeField]
		private SerializedAchievement[] achievements = new SerializedAchievement[0];

		public IAchievement[] Achievements
		{
			get { return achievements; }
		}

		public bool HasUnlockedAchievement(string achievementId)
		{
			IAchievement achievement = GetAchievement((a) => a.AchievementsId == achievementId);
			return achievement != null && achievement.Progress >= 1f;
		}

		public IAchievement GetAchievement(Predicate<IAchievement> predicate)
		{
			return Array.Find(achievements, (a) => a != null && predicate(a));
		}

		/// <summary>
		/// percentCompleted runs from 0 to 100.
		/// </summary>
		public void ReportAchievement(string id, float percentCompleted, bool displayNotification = true)
		{
			IAchievement achievement = GetAchievement((a) => a.AchievementsId == id);
			if (achievement != null)
			{
				achievement.Progress = Mathf.Max(achievement.Progress, percentCompleted / 100f);
				achievement.IsReportPending = false;
			}
			Debug.Log("Achievement " + id + ": " + percentCompleted + "%");
		}
	}
}
