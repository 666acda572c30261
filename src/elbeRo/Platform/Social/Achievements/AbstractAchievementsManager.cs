using System;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Singleton;
using UnityEngine;

namespace elbeRo.Platform.Social.Achievements
{
	/// <summary>
	/// The game's achievements and their progress (0..1), reported to the social platform. A report
	/// stays pending until the platform took it (a signed-out player's reports are sent again
	/// later); each report taken is announced with an AchievementEvent.
	/// </summary>
	public abstract class AbstractAchievementsManager<T> : MonoBehaviourSingleton<T>, IAchievementsManager where T : MonoBehaviour
	{
		public static event Action OnAuthenticated = delegate { };

		[SerializeField]
		private SocialSettings socialSettings;

		[SerializeField]
		private SerializedAchievement[] achievements = new SerializedAchievement[0];

		public ISocialManager SocialManager { get; private set; }

		public IAchievement[] Achievements
		{
			get { return achievements; }
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			SocialManager = new UnitySocialManager();
			SocialManager.OnAuthenticated += HandleAuthenticated;
			SocialManager.Initialize(this, socialSettings, success =>
			{
				if (success)
					SocialManager.Authenticate(null);
			});
		}

		protected override void OnDestroy()
		{
			if (SocialManager != null)
			{
				SocialManager.OnAuthenticated -= HandleAuthenticated;
				SocialManager.Dispose();
			}
			base.OnDestroy();
		}

		public bool HasUnlockedAchievement(string achievementId)
		{
			IAchievement achievement = GetAchievement((a) => a.AchievementsId == achievementId);
			return achievement != null && achievement.Progress >= 100f;
		}

		public IAchievement GetAchievement(Predicate<IAchievement> predicate)
		{
			return Array.Find(achievements, (a) => a != null && predicate(a));
		}

		/// <summary>
		/// percentCompleted runs from 0 to 100; progress never goes down.
		/// </summary>
		public void ReportAchievement(string id, float percentCompleted, bool displayNotification = true)
		{
			IAchievement achievement = GetAchievement((a) => a.AchievementsId == id);
			if (achievement == null)
			{
				Debug.LogWarning("No achievement " + id);
				return;
			}
			achievement.Progress = Mathf.Max(achievement.Progress, percentCompleted);
			achievement.IsReportPending = true;
			if (SocialManager == null || !SocialManager.IsUserAuthenticated)
			{
				return;
			}
			SocialManager.ReportAchievementProgress(achievement.AchievementsReportId, achievement.Progress, displayNotification, (success, reportId, percent, notify) =>
			{
				achievement.IsReportPending = !success;
				if (success)
				{
					EventSystem.Instance.SendEvent<AchievementEvent>(e =>
					{
						e.AchievementId = id;
						e.Completed = percent >= 100f;
						e.ShouldDisplayNotification = notify;
					});
				}
			});
		}

		private void HandleAuthenticated()
		{
			OnAuthenticated();
		}
	}
}
