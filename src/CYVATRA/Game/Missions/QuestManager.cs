using elbeRo.Platform;
using elbeRo.Pooling;
using CYVATRA.Game.Missions.Records;
using Newtonsoft.Json;
using UnityEngine;

namespace CYVATRA.Game.Missions
{
	/// <summary>
	/// The current mission: one quest record at a time, followed by a quest controller and kept
	/// as JSON in the player prefs. New missions are picked at random from the mission assets in
	/// Resources/Missions.
	/// </summary>
	public static class QuestManager
	{
		public const string CurrentQuestKey = "Mission.CurrentQuest";

		public const string QuestsPath = "Missions";

		private static QuestRecord currentQuest;

		/// <summary>
		/// The saved mission is read at the start (Initialize) or on first use; a mission whose asset is gone is dropped.
		/// </summary>
		public static QuestRecord CurrentQuest
		{
			get
			{
				if (currentQuest == null)
				{
					Load();
				}
				return currentQuest;
			}
		}

		/// <summary>
		/// Reads the saved mission at the start, so that its progress counts from the first level.
		/// </summary>
		public static void Initialize()
		{
			if (currentQuest && currentQuest.Controller)
			{
				currentQuest.Controller.Dispose();
			}
			currentQuest = null;
			Load();
		}

		public static QuestRecord StartNewQuest()
		{
			FinishCurrentQuest();
			AbstractQuestSettings[] quests = Resources.LoadAll<AbstractQuestSettings>(QuestsPath);
			if (quests.Length == 0)
			{
				return null;
			}
			currentQuest = new QuestRecord(quests[Random.Range(0, quests.Length)]);
			new QuestController(currentQuest);
			Save();
			return currentQuest;
		}

		/// <summary>
		/// Passes the progress to the current mission (if any) and returns the progress object to
		/// the pool.
		/// </summary>
		public static ReportProgressResult ReportQuestProgress(QuestProgress progress)
		{
			ReportProgressResult result = ReportProgressResult.None;
			QuestRecord quest = CurrentQuest;
			if (quest && quest.Controller)
			{
				result = quest.Controller.ReportProgress(progress);
				Save();
			}
			ObjectPoolManager.ReturnObject(progress);
			return result;
		}

		/// <summary>
		/// Ends the current mission, whatever its state; the next one is started with StartNewQuest.
		/// </summary>
		public static void FinishCurrentQuest()
		{
			if (currentQuest && currentQuest.Controller)
			{
				currentQuest.Controller.Dispose();
			}
			currentQuest = null;
			PlayerPrefsManager.DeleteKey(CurrentQuestKey);
			PlayerPrefsManager.Save();
		}

		public static void Save()
		{
			if (currentQuest)
			{
				PlayerPrefsManager.SetString(CurrentQuestKey, JsonConvert.SerializeObject(currentQuest, LocalPlayer.recordSettings));
				PlayerPrefsManager.Save();
			}
		}

		private static void Load()
		{
			string json = PlayerPrefsManager.GetString(CurrentQuestKey, null);
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			try
			{
				QuestRecord loaded = JsonConvert.DeserializeObject<QuestRecord>(json, LocalPlayer.recordSettings);
				if (loaded && loaded.Settings)
				{
					currentQuest = loaded;
					new QuestController(currentQuest);
				}
			}
			catch (JsonException e)
			{
				Debug.LogWarning("QuestManager: can't read the saved mission: " + e.Message);
			}
		}
	}
}
