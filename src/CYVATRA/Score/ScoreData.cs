/*
 * Tracks one player's score and combo. AddBonus either adds a bonus straight to CurrentScore or,
 * for multiplier bonuses, passes it to UpdatePoints. UpdatePoints raises the combo, restarts a
 * one-second cooldown and grows pendingPoints. A coroutine counts the cooldown down each frame; at
 * zero it moves pendingPoints into CurrentScore, clears the combo and raises OnComboFinished.
 * StopCombo banks the same way at once, while ResetScore throws pending points away.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using elbeRo.General;
using elbeRo.Pooling;

using CYVATRA.Game;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Level;
using CYVATRA.Social;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Score
{
	public class ScoreData
	{
		//------Events-------
		public event Action OnComboFinished;
		public event Action<ScoreBonus> OnShowBonus;

		//------Properties-------

		public int CurrentScore
		{
			get;
			set;
		}

		public float ComboCooldown
		{
			get;
			set;
		}

		public int CurrentCombo
		{
			get;
			set;
		}

		public int HighestCombo
		{
			get;
			private set;
		}

		/// <summary>
		/// Largest single bonus seen in the current combo; each step multiplies this value, not the
		/// newest bonus.
		/// </summary>
		private int highestPointsInCombo;
		/// <summary>
		/// Combo points not yet in CurrentScore, capped at the level's MaxComboScore.
		/// </summary>
		private int pendingPoints;

		private Coroutine multiplierUpdateRoutine;

		public void AddBonus(ScoreBonus bonus, bool reportComboAchievement)
		{
			if (bonus.UseMultiplier)
			{
				UpdatePoints(bonus);
			}
			else
			{
				CurrentScore += bonus.Points;
			}

			if (bonus.ShowMessage && OnShowBonus != null)
			{
				// The message reports the running combo total instead of the single bonus value.
				bonus.Points = pendingPoints;
				OnShowBonus(bonus);
			}

			if (reportComboAchievement)
			{
				if (CurrentCombo > 1)
				{
					DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<ComboGoal>(CurrentCombo));
					if (bonus.ShowComboAchievement)
					{
						AchievementChecker.CheckAndReportComboAchievements(CurrentCombo);
					}
				}
			}

			// The bonus goes back to the pool here, so callers must not use it after this call.
			ObjectPoolManager.ReturnObject(bonus);
		}

		public void ResetScore()
		{
			CurrentCombo = 0;
			CurrentScore = 0;
			ComboCooldown = 0f;
			pendingPoints = 0;
			highestPointsInCombo = 0;
			HighestCombo = 0;
			if (multiplierUpdateRoutine != null)
			{
				multiplierUpdateRoutine.KillCoroutine();
				multiplierUpdateRoutine = null;
			}
		}

		public void StopCombo()
		{
			if (multiplierUpdateRoutine != null)
			{
				multiplierUpdateRoutine.KillCoroutine();
				multiplierUpdateRoutine = null;
			}
			CurrentCombo = 0;
			highestPointsInCombo = 0;
			CurrentScore += pendingPoints;
			pendingPoints = 0;
		}

		private IEnumerator MultiplierUpdateRoutine()
		{
			while (ComboCooldown > 0f)
			{
				ComboCooldown -= Time.deltaTime;

				yield return null;
			}

			CurrentCombo = 0;
			highestPointsInCombo = 0;
			CurrentScore += pendingPoints;
			pendingPoints = 0;

			if (OnComboFinished != null)
			{
				OnComboFinished();
			}
			multiplierUpdateRoutine = null;
		}

		private void UpdatePoints(ScoreBonus bonus)
		{
			// Each multiplier bonus restarts the one-second window, so the combo lives while
			// bonuses keep arriving within a second.
			ComboCooldown = 1.0f;

			if (multiplierUpdateRoutine == null)
			{
				multiplierUpdateRoutine = Coroutine.Create(MultiplierUpdateRoutine(), true, null);
			}

			PlayableLevelController level = LevelManager.CurrentLevelController;

			CurrentCombo = Mathf.Clamp(CurrentCombo + 1, 0, level.MaxComboAmount);
			HighestCombo = Mathf.Max(CurrentCombo, HighestCombo);
			highestPointsInCombo = Mathf.Max(highestPointsInCombo, bonus.Points);

			// Example: combo 2 with highest bonus 100 gives a multiplier of about 2.26, so 226
			// points are added.
			int additionalPoints = Mathf.RoundToInt(ScoreManager.GetComboMultiplier(CurrentCombo) * (float) (highestPointsInCombo));
			pendingPoints = Mathf.Clamp(pendingPoints + additionalPoints, 0, level.MaxComboScore);
        }
	}
}
