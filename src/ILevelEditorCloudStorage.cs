using System;
using System.Collections.Generic;

/// <summary>
/// Contract for the level-sharing backend. Results arrive through callbacks rather than return
/// values, and every callback is optional. The member docs describe failure both as a null argument
/// to the success callback and as a call to onFailed, so callers should handle both. LoadFromCloud
/// and LoadLevelById take the same arguments. IncrementValuesById applies all the given key deltas
/// together in one transaction.
/// </summary>
public interface ILevelEditorCloudStorage {
	/// <summary>
	/// Submit the specified level to the cloud service. The id of the record that was generated is passed to onSubmitted
	/// </summary>
	/// <param name="level">Level data to save.</param>
	/// <param name="onSubmitted">On submitted with string param containing the id of the submitted level, or NULL if failed</param>
	void SubmitToCloud(LevelEditorSaveData level, Action<string> onSubmitted = null, Action onFailed = null);

	/// <summary>
	/// Load level data for a given id.
	/// </summary>
	/// <param name="id">ID</param>
	/// <param name="onLoaded">On loaded with param containing the loaded level if found. NULL if failed.</param>
	void LoadFromCloud(string id, Action<LevelEditorSaveData> onLoaded = null, Action onFailed = null);

	/// <summary>
	/// Loads the top rated levels
	/// </summary>
	/// <param name="onLoaded">On loaded with a param containing the array of loaded levels, or NULL if failed</param>
	void LoadTopRatedLevels(Action<LevelEditorSaveData[]> onLoaded = null, Action onFailed = null);

	/// <summary>
	/// Loads the latest levels
	/// </summary>
	/// <param name="onLoaded">On loaded with a param containing the loaded levels, or NULL if failed</param>
	void LoadLatestLevels(Action<LevelEditorSaveData[]> onLoaded = null, Action onFailed = null);

	/// <summary>
	/// Loads the level data with the given id
	/// </summary>
	/// <param name="id">Level ID</param>
	/// <param name="onLoaded">On lodaded with a param containng the loaded level, or NULL if failed</param>
	void LoadLevelById(string id, Action<LevelEditorSaveData> onLoaded = null, Action onFailed = null);

	/// <summary>
	/// Increments all the given values within a single transaction for a level with the given id.
	/// </summary>
	/// <param name="id">Id.</param>
	/// <param name="values">Dictionary containing a collection of keys and their amounts to increment by</param>
	/// <param name="onSubmitted">On submitted.</param>
	/// <param name="onFailed">On failed.</param>
	void IncrementValuesById(string id, Dictionary<string, int> values, Action onSubmitted = null, Action onFailed = null);
}
