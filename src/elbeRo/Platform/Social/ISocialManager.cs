/*
 * A contract over Unity's SocialPlatforms for sign-in, achievements and leaderboards. Initialize
 * takes the game's achievements manager and social settings, and Authenticate signs the user in.
 * Results come back through bool callbacks and through the OnAuthenticated,
 * OnAuthenticationFailed, OnAchievementsLoaded and OnAchievementReported events. Default platform
 * screens show achievements, leaderboards and challenges.
 */
using System;

using elbeRo.Platform.Social.Achievements;

using UnityEngine.SocialPlatforms;

namespace elbeRo.Platform.Social
{
	public interface ISocialManager : IDisposable
	{
		event Action OnAuthenticated;
		event Action OnAuthenticationFailed;
		event Action OnAchievementsLoaded;
		event Action<string> OnAchievementReported;

		bool					IsUserAuthenticated			{ get; }
		bool					ShowDefaultAchievementPopup	{ get; }
		bool					HasDefaultAchievementsBanner{ get; }

		/// <summary>
		/// These are the platform's achievement objects, a different type from the game's own
		/// IAchievement that has the same name.
		/// </summary>
		UnityEngine.SocialPlatforms.IAchievement[]			Achievements				{ get; }

		void Initialize(IAchievementsManager manager, SocialSettings settings, Action<bool> onSuccess);
		void Authenticate(Action<bool> onSuccess);
		void ResetAchievements();
		bool IsAchievementCompleted(string achievementId);

		/// <param name="notify">Uses GameCenter local notification to display achievement progress.</param>
		void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported);
		void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null);
		UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achievementId);
		void ShowDefaultAchievementUI();
		void ShowDefaultLeaderboardUI();
		void ShowDefaultChallengesUI();
	}
}
