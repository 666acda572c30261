/*
 * Wraps UnityEngine.Social for the achievements manager. Initialize only stores the manager, and
 * Authenticate signs the local user in and raises OnAuthenticated or OnAuthenticationFailed.
 * ReportAchievementProgress sends progress, in percent, by report id and hands the outcome back so
 * the caller can clear its pending flag.
 */
using System;
using elbeRo.Platform.Social.Achievements;
using UnityEngine;

namespace elbeRo.Platform.Social
{
	/// <summary>
	/// The social platform as the engine offers it (UnityEngine.Social): sign-in and achievement
	/// reports. Achievements are reported by their report id, in percent.
	/// </summary>
	public sealed class UnitySocialManager : ISocialManager
	{
		public event Action OnAuthenticated = delegate { };
		public event Action OnAuthenticationFailed = delegate { };
		public event Action OnAchievementsLoaded = delegate { };
		public event Action<string> OnAchievementReported = delegate { };

		/// <summary>
		/// Set in Initialize and cleared in Dispose; ResetAchievements and IsAchievementCompleted
		/// reach achievements only through it, so they need Initialize first.
		/// </summary>
		private IAchievementsManager manager;

		public bool IsUserAuthenticated { get { return UnityEngine.Social.localUser.authenticated; } }

		public bool ShowDefaultAchievementPopup { get { return false; } }

		public bool HasDefaultAchievementsBanner { get { return false; } }

		public UnityEngine.SocialPlatforms.IAchievement[] Achievements { get { return new UnityEngine.SocialPlatforms.IAchievement[0]; } }

		public void Initialize(IAchievementsManager manager, SocialSettings settings, Action<bool> onSuccess)
		{
			this.manager = manager;
			// No platform call happens here. Success only says a manager was given, and the
			// achievements manager answers true by calling Authenticate.
			if (onSuccess != null)
				onSuccess(manager != null);
		}

		public void Authenticate(Action<bool> onSuccess)
		{
			UnityEngine.Social.localUser.Authenticate(success =>
			{
				// The events fire before onSuccess, so OnAuthenticated listeners have seen the
				// sign-in when the caller's callback runs.
				if (success)
					OnAuthenticated();
				else
					OnAuthenticationFailed();
				if (onSuccess != null)
					onSuccess(success);
			});
		}

		public void ResetAchievements()
		{
			foreach (IAchievement achievement in manager.Achievements)
			{
				achievement.Reset();
			}
		}

		public bool IsAchievementCompleted(string achievementId)
		{
			return manager.HasUnlockedAchievement(achievementId);
		}

		public void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported)
		{
			UnityEngine.Social.ReportProgress(achievementId, progressCompleted, success =>
			{
				if (success)
					OnAchievementReported(achievementId);
				// The callback gets back the same id, progress and notify flag. The achievements
				// manager clears its pending flag on success and marks the achievement completed
				// at 100.
				if (onReported != null)
					onReported(success, achievementId, progressCompleted, notify);
			});
		}

		public void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null)
		{
			UnityEngine.Social.ReportScore(score, leaderboardID, onSuccess);
		}

		public UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achievementId)
		{
			return null;
		}

		public void ShowDefaultAchievementUI()
		{
			UnityEngine.Social.ShowAchievementsUI();
		}

		public void ShowDefaultLeaderboardUI()
		{
			UnityEngine.Social.ShowLeaderboardUI();
		}

		public void ShowDefaultChallengesUI()
		{
		}

		public void Dispose()
		{
			manager = null;
		}
	}
}
