using System;
using System.Collections.Generic;
using CYVATRA.LevelEditor.CloudStorage;
using elbeRo.Platform;
using UnityEngine;

namespace CYVATRA.LevelEditor
{
	/// <summary>
	/// The level editor's shared state and steps: which level was loaded last and whether it runs in
	/// test mode, the scores of custom levels, turning a saved level into a playable one and sharing it.
	/// </summary>
	public static partial class Utilities
	{
		public const string LastLevelLoadedKey = "LevelEditor.Cache.LastLevelLoaded";
		private const string ScoresKey = "LevelEditor.Scores";

		/// <summary>True while the creator test-plays the level from the editor (the edit-mode show runs).</summary>
		public static bool IsTestMode { get; set; }

		/// <summary>The level played last (cached so the rating and the score find it), or null.</summary>
		public static SaveData LastLevelLoaded
		{
			get { return PlayerPrefsManager.GetObject<SaveData>(LastLevelLoadedKey, null); }
			set
			{
				if (value == null) PlayerPrefsManager.DeleteKey(LastLevelLoadedKey);
				else PlayerPrefsManager.SetObject(LastLevelLoadedKey, value);
			}
		}

		public static int GetScore(string levelId)
		{
			int score;
			return Scores.TryGetValue(levelId, out score) ? score : 0;
		}

		/// <summary>Stores a level's score, replacing the one stored before.</summary>
		public static void AddScore(KeyValuePair<string, int> score)
		{
			Dictionary<string, int> scores = Scores;
			scores[score.Key] = score.Value;
			PlayerPrefsManager.SetObject(ScoresKey, scores);
		}

		private static Dictionary<string, int> Scores
		{
			get { return PlayerPrefsManager.GetObject<Dictionary<string, int>>(ScoresKey, null) ?? new Dictionary<string, int>(); }
		}

		/// <summary>Plays the level from the editor: test mode, ending in the test-mode dialogue.</summary>
		public static void TestLevel(SaveData level)
		{
			IsTestMode = true;
			StartLevel(level);
		}

		/// <summary>Starts the level made playable (Utilities.Play.cs, with the level classes).</summary>
		static partial void StartLevel(SaveData level);

		/// <summary>
		/// Counts a newly created level for UILevelEditorCreate's limit (levels per hour): the count
		/// starts again at one, from now, once the hour since the first counted level has passed.
		/// </summary>
		public static void CountCreatedLevel()
		{
			DateTime first = DateTime.Parse(PlayerPrefsManager.GetString("LevelEditor.Create.EarliestCreationTime", DateTime.MinValue.ToString("O")));
			if ((DateTime.Now - first).TotalHours > 1d)
			{
				PlayerPrefsManager.SetString("LevelEditor.Create.EarliestCreationTime", DateTime.Now.ToString("O"));
				PlayerPrefsManager.SetInt("LevelEditor.Create.AmountWithinTime", 1);
			}
			else
			{
				PlayerPrefsManager.SetInt("LevelEditor.Create.AmountWithinTime", PlayerPrefsManager.GetInt("LevelEditor.Create.AmountWithinTime") + 1);
			}
		}

		/// <summary>
		/// Uploads the level played last (the one being tested) to the cloud; onShared runs once it is
		/// stored there (from the storage's thread). A failure is logged and leaves the local copy.
		/// </summary>
		public static void ShareLevel(Action onShared, Action onFailed = null)
		{
			SaveData level = LastLevelLoaded;
			ILevelEditorCloudStorage storage = Settings.Instance.GetCloudServiceImplementation();
			if (level == null || storage == null)
			{
				Debug.LogError("[LevelEditor] nothing to share");
				if (onFailed != null) onFailed();
				return;
			}
			storage.SubmitToCloud(level, delegate(string id)
			{
				level.Submitted = true;
				// The file as submitted (My levels: shared, no longer editable), and the latest list
				// asks the cloud again, so the new level shows there.
				level.Save(level.FileName);
				PlayerPrefsManager.DeleteKey("LevelEditor.Cache.LatestTime");
				LastLevelLoaded = level;
				if (onShared != null) onShared();
			}, delegate
			{
				Debug.LogError("[LevelEditor] sharing failed");
				if (onFailed != null) onFailed();
			});
		}
	}
}
