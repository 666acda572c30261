/*
 * Static registry that maps each PlayerData to its ScoreData, creating entries on first lookup.
 * AddScore passes the player's IsUser flag, so only the user reports combo quests and
 * achievements. GetComboMultiplier serves combo multipliers from a table that is built lazily and
 * grows on demand.
 */
using UnityEngine;
using System.Collections.Generic;

using CYVATRA.Level;

using CYVATRA.Game;

namespace CYVATRA.Score
{
	[AddComponentMenu("CYVATRA/Score/ScoreManager")]
	public static class ScoreManager
	{
		static Dictionary<PlayerData, ScoreData> playerScores = new Dictionary<PlayerData, ScoreData>();


		public static void RegisterPlayer(PlayerData player)
		{
			// An existing entry is reset rather than replaced, so handlers on its events stay
			// attached.
			if (playerScores.ContainsKey(player))
			{
				playerScores[player].ResetScore();
			}
			else
			{
				playerScores[player] = new ScoreData();
			}
		}

		public static void RemovePlayer(PlayerData player)
		{
			if (playerScores.ContainsKey(player))
			{
				playerScores.Remove(player);
			}
		}

		public static ScoreData GetScore(PlayerData player)
		{
			if (!playerScores.ContainsKey(player))
			{
				RegisterPlayer(player);
			}

			return playerScores[player];
		}

		public static void AddScore(ScoreBonus score, PlayerData player)
		{
			if (!playerScores.ContainsKey(player))
			{
				RegisterPlayer(player);
			}

			playerScores[player].AddBonus(score, player.IsUser);
		}

		public static void StopCombos()
		{
			foreach (ScoreData score in playerScores.Values)
			{
				score.StopCombo();
			}
		}

		static List<float> multiplierLookupTable;

		public static float GetComboMultiplier(int currentCombo)
		{
			// The upper bound is MaxComboAmount - 1, so the index stays below the level's combo
			// cap.
			int combo = Mathf.Clamp(currentCombo, 0, LevelManager.CurrentLevelController.MaxComboAmount - 1);

			if (multiplierLookupTable == null)
			{
				multiplierLookupTable = new List<float>();
				for (int j = 0; j < 10; j++)
				{
					// Entry j is sqrt(j^2.35) = j^1.175: 0 for 0, 1 for 1, about 2.26 for 2.
					multiplierLookupTable.Add(Mathf.Sqrt(Mathf.Pow(j, 2.35f)));
				}
			}

			// Extends the table up to the requested combo when a level allows more than ten steps.
			if (multiplierLookupTable.Count <= combo)
			{
				for (int j = multiplierLookupTable.Count; j <= combo; j++)
				{
					multiplierLookupTable.Add(Mathf.Sqrt(Mathf.Pow(j, 2.35f)));
				}
			}

			return multiplierLookupTable[combo];
		}

		public static void ResetScore()
		{
			foreach (KeyValuePair<PlayerData, ScoreData> playerScoreKVP in playerScores)
			{
				playerScoreKVP.Value.ResetScore();
			}
			// After clearing, the next GetScore or AddScore creates a fresh ScoreData.
			playerScores.Clear();
		}
	}
}
