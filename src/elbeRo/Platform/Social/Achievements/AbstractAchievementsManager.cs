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
	/// later); each report taken is announced with an AchievementEvent. The manager stays across scene
	/// loads and keeps progress and pending flags in the player prefs.
	/// </summary>
	public abstract class AbstractAchievementsManager<T> : MonoBehaviourSingleton<T>, IAchievementsManager where T : MonoBehaviour
	{
		public static event Action OnAuthenticated = delegate { };

		private const string SaveKey = "Achievements.";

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
			// The scene loaded again brings a second manager: the first one stays.
			if (instance != this)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			foreach (SerializedAchievement achievement in achievements)
			{
				if (achievement == null) continue;
				achievement.Progress = PlayerPrefsManager.GetObject<float>(SaveKey + achievement.AchievementsId + ".Progress");
				achievement.IsReportPending = PlayerPrefsManager.GetBool(SaveKey + achievement.AchievementsId + ".Pending");
			}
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
		/// percentCompleted runs from 0 to 100; progress never goes down, but a report of 0 clears it.
		/// </summary>
		public void ReportAchievement(string id, float percentCompleted, bool displayNotification = true)
		{
			IAchievement achievement = GetAchievement((a) => a.AchievementsId == id);
			if (achievement == null)
			{
				Debug.LogWarning("No achievement " + id);
				return;
			}
			achievement.Progress = percentCompleted == 0f ? 0f : Mathf.Max(achievement.Progress, percentCompleted);
			achievement.IsReportPending = true;
			Save(achievement);
			if (SocialManager == null || !SocialManager.IsUserAuthenticated)
			{
				return;
			}
			SocialManager.ReportAchievementProgress(achievement.AchievementsReportId, achievement.Progress, displayNotification, (success, reportId, percent, notify) =>
			{
				achievement.IsReportPending = !success;
				Save(achievement);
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

		private static void Save(IAchievement achievement)
		{
			PlayerPrefsManager.SetObject(SaveKey + achievement.AchievementsId + ".Progress", achievement.Progress);
			PlayerPrefsManager.SetBool(SaveKey + achievement.AchievementsId + ".Pending", achievement.IsReportPending);
			PlayerPrefsManager.Save();
		}

		private void HandleAuthenticated()
		{
			OnAuthenticated();
		}
	}
}
