using System;
using System.Collections.Generic;

namespace CYVATRA.LevelEditor.CloudStorage
{
	/// <summary>
	/// LevelType here resolves to CYVATRA.LevelEditor.LevelType through the enclosing namespace, not
	/// CYVATRA.Level. All callbacks are optional and default to null.
	/// </summary>
	public interface ILevelEditorCloudStorage
	{
		void SubmitToCloud(SaveData level, Action<string> onSubmitted = null, Action onFailed = null);
		void LoadLevelsByType(LevelType type, Action<SaveData[]> onLoaded = null, Action onFailed = null);
		void LoadTopRatedLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null);
		void LoadLatestLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null);
		void LoadUserLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null);
		void LoadLevelById(string id, Action<SaveData> onLoaded = null, Action onFailed = null);
		void IncrementValuesById(string id, Dictionary<string, int> values, Action onSubmitted = null, Action onFailed = null);
	}
}
