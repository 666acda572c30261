/*
 * Holds all achievements, finds one by predicate, checks by id whether one is unlocked, and
 * reports completion as a percentage, showing a notification by default.
 */
using System;

namespace elbeRo.Platform.Social.Achievements
{
	public interface IAchievementsManager
	{
		IAchievement[] Achievements { get; }

		bool				HasUnlockedAchievement(string achievementId);
		IAchievement		GetAchievement(Predicate<IAchievement> predicate);
		void				ReportAchievement(string id, float percentCompleted, bool displayNotification = true);
	}
}
