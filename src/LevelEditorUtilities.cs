using System;
using System.Collections.Generic;
using CYVATRA;
using UnityEngine;
using Object = UnityEngine.Object;
using CYVATRA.Level;
using CYVATRA.LevelEditor.Level;
using CYVATRA.Show.Tricks;
using CYVATRA.World;
using elbeRo.Platform;
using elbeRo.Singleton;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using LevelEditorSaveData = CYVATRA.LevelEditor.SaveData;

namespace CYVATRA.LevelEditor {
/// <summary>
/// Static helpers shared by the editor and the level lists; all state lives in CloudSave and
/// PlayerPrefsManager except tutorialStep.
/// </summary>
public static partial class Utilities
{
	public enum LevelEditorTutorialStep
	{
		Placement,
		Playmode,
		Deleting,
		Completed
	}

	public static LevelEditorTutorialStep tutorialStep = LevelEditorTutorialStep.Placement;

	/// <summary>
	/// Gets or sets a value indicating whether the tutorial was completed localy.
	/// </summary>
	/// <value><c>true</c> if tutorial was completed; otherwise, <c>false</c>.</value>
	public static bool TutorialCompleted
	{
		get 
		{
			// Completion is merged with OR, so once either the local or the cloud copy is true it
			// stays true.
			return CloudSave.GetBool("LevelEditorTutorialCompleted", (local, cloud) => local || cloud, false);
		}
		set 
		{
			CloudSave.SetBool("LevelEditorTutorialCompleted", value, (target, cloud) => target || cloud);
		}
	}

	///<summary> Returns true if all unlockable background are owned and all tricks unlocked </summary>
	public static bool AllItemsOwned
	{
		get
		{
			List<LevelEditorSettings.WorldImage> backgrounds = LevelEditorSettings.Instance.Worlds;

			// Ignore the image found at index 0, as this is the default background image. Items are counted from 1
			for (int i = 1; i <= backgrounds.Count; ++i)
			{
				AbstractWorld world = WorldDatabase.GetWorld(i);

				// A background counts as owned if bought or if its world is unlocked through
				// normal play.
				if (!CloudSave.GetBool("BackgroundBought" + i, (target, cloud) => target || cloud, false) && !world.IsUnlocked)
				{
					return false;
				}
			}

			List<LevelEditorTrickMetaData> tricks = LevelEditorSettings.Instance.Tricks;
			for (int i = 0; i < tricks.Count; ++i)
			{
				if (!tricks[i].IsUnlocked)
				{
					return false;
				}
			}

			return true;
		}
	}

	/// <summary> Convertes a list of floats to a vector3 </summary>
	/// <param name="list"> The list of floats</param>
	/// <returns> The resulting vector3</returns>
	public static Vector3 MakeVector3FromList(List<float> list)
	{
		Vector3 v;
		// Expects at least three entries; a shorter list throws.
		v.x = Convert.ToSingle(list[0]);
		v.y = Convert.ToSingle(list[1]);
		v.z = Convert.ToSingle(list[2]);
		return v;
	}

	/// <summary> Convertes a vector3 to a list of floats </summary>
	/// <param name="vector"> The vector3</param>
	/// <returns> The resulting list of floats</returns>
	public static List<float> MakeListFromVector3(Vector3 vector)
	{
		List<float> v;
		List<float> listVector = new List<float>();
		
		listVector.Add(vector.x);
		listVector.Add(vector.y);
		listVector.Add(vector.z);
		
		v = listVector;
		return v;
	}

	/// <summary> Transforms a world position from a specific world camera to another one </summary>
	/// <param name="worldObject"> The object to translate</param>
	/// <param name="fromCamera"> Camera the position originates from, optional. If not specified, level editor world camera is used</param>
	/// <param name="toCamera"> Camera we want to translate to, optional. If not specified we use the UI camera</param>
	/// <returns> World object position translated to fit the coordinates of a normal UI camera</returns>
	public static Vector3 TransformWorldObjectPosition(Transform worldObject, Camera fromCamera = null, Camera toCamera = null)
	{
		// Without fromCamera the editor world camera is used, so that singleton must exist.
		Vector3 position = Vector3.zero;

		//1. World screen coordinance of Arena Objct
		position = fromCamera != null ? 
			fromCamera.WorldToScreenPoint(worldObject.position) :
			MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.camera.WorldToScreenPoint(worldObject.position);

		//2. Set Z coordinate to 0 (Just incase)
		position.z = 0;

		//3. And now we transform that coordinate in the World Coordinance of UI
		position = toCamera != null ? 
			toCamera.ScreenToWorldPoint(position) :
			UICamera.mainCamera.ScreenToWorldPoint(position);

		return position;
	}


	/// <summary> Loads a pre made level in to the level editor, transforming a series of ints and floats, to actual instantiate the items in it</summary>
	/// <param name="customLevel"> The pre made format cusotmLevel that will be used to take idea such as Level name, etc.</param>
	/// <param name="level"> The levelEditorSaveData that will be transfered to the editor area as intn placeable items</param>
	public static void LoadLevel(CustomLevelData customLevel, LevelEditorSaveData level)
	{
		List<List<Dictionary<string, string>>> tricksets = level.Tricksets;
		Dictionary<string, object> data = level.Data;

		// With no tricksets nothing is changed on customLevel, including the cache of the last
		// loaded level.
		if (tricksets != null)	// Load tricksets
		{
			string log = "[PARSING] Custom Level...";

			List<AbstractTrickset> parsedTricksets = new List<AbstractTrickset>();

			if (data != null)
			{
				log += "World: " + data["World"] + "\nRegular Show: " + data["Regular"];
			}

			for (int t = 0; t < tricksets.Count; t++)
			{
				List<Dictionary<string, string>> trickset = tricksets[t];
				ObstacleTrickset storedTrickset = ScriptableObject.CreateInstance<ObstacleTrickset>();

				List<TricksetElement> trickElements = new List<TricksetElement>();

				bool objectiveAdded = false;

				for (int i = 0; i < trickset.Count; i++)
				{
					Dictionary<string, string> element = trickset[i];

					int id = -1;

					// An unparsable id skips the element and is only noted in the log; the
					// position values are not parsed for it.
					if (int.TryParse(element["Id"].ToString(), out id))
					{
						Vector3 position = new Vector3(
							float.Parse(element["PositionX"]),
							float.Parse(element["PositionY"]),
							float.Parse(element["PositionZ"]));

						// The returned elements are added after the coin objective when id is 0,
						// so the objective comes first in the trickset.
						List<TricksetElement> trickSetElements = LevelEditorSettings.Instance.GetTrickItemByID(id).GetElements(position);
						
						for (int j = 0; j < trickSetElements.Count; j++)
						{
							log += "\n\nPrefab: " + trickSetElements[j].Prefab.name + " (" + id + ")";
							log += "\nPosition: " + trickSetElements[j].Position;
							log += "\nRotation: " + trickSetElements[j].Rotation;
							log += "\nScale: " + trickSetElements[j].Scale;
						}

						// If we're about to add the collect coin and we haven't added it already
						if (id == 0 && !objectiveAdded)
						{
							// add collect coin objective
							TricksetElement objective = CreateCollectCoinObjective();
							trickElements.Add(objective);
							objectiveAdded = true;
						}

						trickElements.AddRange(trickSetElements);
					}
					else
					{
						log += "\n\nId: " + element["Id"] + " not found!";
					}
				}

				storedTrickset.TrickPrefabs = trickElements;
				// The bonus counts every element, including the objective and extra pieces such as
				// a sprinkler's ball; for example 11 elements give 15 seconds.
				storedTrickset.TimeBonus = GetExtraCooldownTime(trickElements.Count);

				parsedTricksets.Add(storedTrickset);
			}

			// Update the level tricksets
			customLevel.Tricksets = parsedTricksets;

			// Defaults apply when data is missing or a value fails to parse, giving world 1 and a
			// normal show.
			int world = 1;
			int regular = 0;

			if (data != null)
			{
				int.TryParse(data["World"].ToString(), out world);
				int.TryParse(data["Regular"].ToString(), out regular);
			}

			// Update the custom level world and regular
			customLevel.FillData(regular == 1 ? ShowType.EventShow : ShowType.RegularShow, null, parsedTricksets, null);

			customLevel.IsOwnedByPlayer = level.Creator == SystemInfo.deviceUniqueIdentifier;
			// If this is my level, do use the correct stuff

			LevelWorld wm = WorldDatabase.GetWorld(world) as LevelWorld;
			if (wm != null) {
				ArenaSettings world_level = wm.GetArenaByType(customLevel.ShowType);
				customLevel.FillData(customLevel.ShowType, world_level.arenaPrefab, parsedTricksets, world_level.music);
			}
			// Cached so the rating menu can find which level was just played.
			PlayerPrefsManager.SetObject("LevelEditor.Cache.LastLevelLoaded", level);

			log += "\n\n[PARSING] Done";

			Debug.Log(log);
		}
	}

	private static TricksetElement CreateCollectCoinObjective()
	{
		TricksetElement coinObjective = new TricksetElement();

		coinObjective.Prefab = LevelEditorSettings.Instance.CoinCollectObjective;
		coinObjective.Position = Vector3.zero;

		return coinObjective;
	}

	/// <summary> Returns extra cooldown time based on count of objects</summary>
	/// <param name="tricks"> Counts of tricks (Integer)</param>
	/// <returns> Float representing extra cooldown time in second </returns>
	private static float GetExtraCooldownTime(int tricks)
	{
		float extraTime = 0f;

		// Under 6 elements there is no bonus; the tiers are 6, 11 and 16.
		if (tricks >= 16)
		{
			extraTime = 20f;
		}
		else if (tricks >= 11)
		{
			extraTime = 15f;
		}
		else if (tricks >= 6)
		{
			extraTime = 10f;
		}

		return extraTime;
	}

	/// <summary> Unlocks all items in the level editor (And persist) </summary>
	public static void UnlockAllEditorItems()
	{
		List<LevelEditorSettings.WorldImage> backgrounds = LevelEditorSettings.Instance.Worlds;

		// Ignore the image found at index 0, as this is the default background image. Items are counted from 1
		for (int i = 1; i <= backgrounds.Count; ++i)
		{
			CloudSave.SetBool("BackgroundBought" + i, true, (target, cloud) => target || cloud);
		}

		List<LevelEditorTrickMetaData> tricks = LevelEditorSettings.Instance.Tricks;
		for (int i = 0; i < tricks.Count; ++i)
		{
			tricks[i].IsBought = true;
		}
	}
}
}
