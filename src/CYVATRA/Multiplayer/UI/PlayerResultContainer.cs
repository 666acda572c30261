/*
 * Holds one player's panel on the result screen, showing name, score, highest combo, coins,
 * rating, league icon, costume preview and effects. FillPlayerData resets the panel and stores the
 * target score and match result. AnimateScore then counts the shown score up to that target. When
 * counting ends, it wobbles the label and spawns the finish effect, adds pooled win effects on a
 * win, and plays the costume finish animation. ClearEffects returns the win effects tracked in
 * winFxInstances to the pool, and FillPlayerData calls it so a reused panel does not keep old
 * effects.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using elbeRo.Extensions;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.Utilities;

using CYVATRA.Game;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using CYVATRA.UI.Effects;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.Multiplayer.UI
{
	[Serializable]    
	public class PlayerResultContainer
	{
		[SerializeField]
		private UIFinishScreenPreview costumePreview;
		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private UILabel scoreLabel;
		[SerializeField]
		private GameObject scoreIcon;

		[SerializeField]
		private UILabel highestComboLabel;

		[SerializeField]
		private UILabel coinsLabel;

		[SerializeField]
		private GameObject counterFinishFX;
		[SerializeField]
		private Vector3 wobbleStrength;
		[SerializeField]
		private float wobbleTime;

		[SerializeField]
		private Transform winFXContainer;
		[SerializeField]
		private List<GameObject> winEffects;

		[SerializeField]
		private ParticleSystem updateEffect;

		[SerializeField]
		private UILabel playerRatingLabel;

		[SerializeField]
		private UISprite leagueIcon;

		/// <summary>
		/// The setter writes through to the label, so each counter tick redraws the score.
		/// </summary>
		public int ScoreValue
		{
			get
			{
				return scoreValue;
			}
			set
			{
				scoreValue = value;
				scoreLabel.text = scoreValue.IntToStringCulture();
			}
		}

		private int scoreValue;

		public int Rating
		{
			get
			{
				return rating;
			}
			set
			{
				rating = value;
				RatingLabel.text = rating.ToString();
			}
		}

		private int rating = 0;


		public UILabel CoinsLabel
		{
			get
			{
				return coinsLabel;
			}
		}

		public UILabel RatingLabel
		{
			get
			{
				return playerRatingLabel;
			}
		}

		public UILabel NameLabel
		{
			get
			{
				return nameLabel;
			}
		}

		public GameObject ScoreIcon
		{
			get
			{
				return scoreIcon;
			}
		}

		public UISprite LeagueIcon
		{
			get
			{
				return leagueIcon;
			}
		}

		/// <summary>
		/// Set by FillPlayerData; AnimateScore counts toward it.
		/// </summary>
		private int scoreTarget;

		private MatchResult matchResult;

		private List<GameObject> winFxInstances = new List<GameObject>();

		private LeaderboardEntryViewModel playerEntry;

		/// <summary>
		/// Counts from the current ScoreValue, which is 0 after FillPlayerData, to scoreTarget over
		/// time seconds, with every step going through the ScoreValue setter.
		/// </summary>
		public void AnimateScore(float time = 1f)
		{
			CounterUtility.StartCountUpTime(ScoreValue,
				scoreTarget,
				time,
				0f,
				delegate (int i)
				{
					ScoreValue = i;
				},
				null,
				delegate
				{
					// On Animation End
					scoreLabel.transform.WobbleOnce(wobbleStrength, wobbleTime, null);

					GameObjectPool.Instantiate(counterFinishFX, scoreLabel.transform, scoreLabel.transform.position);

					if (matchResult == MatchResult.Win)
					{
						for (int i = 0; i < winEffects.Count; i++)
						{
							var fx = GameObjectPool.Instantiate(winEffects[i], winFXContainer, winFXContainer.position);

							// Each instance's local position inside winFXContainer is set from its
							// prefab's position.
							fx.transform.localPosition = winEffects[i].transform.position;

							// Tracked so ClearEffects can return the instance to the pool.
							winFxInstances.Add(fx);
						}
					}

					// Passes true for every result except Fail.
					costumePreview.PlayFinishAnimation(matchResult != MatchResult.Fail);
				});
		}

		public void FillPlayerData(int score, PlayerData playerData, MatchResult result, LeaderboardEntryViewModel entry)
		{
			playerEntry = entry;
			NameLabel.text = playerData.PlayerName;

			ScoreValue = 0;
			// Without an entry the rating is 0, which hides the league icon and rating label
			// below.
			Rating = (playerEntry == null ? 0 : playerEntry.Rating);
			scoreTarget = score;
			matchResult = result;

			CoinsLabel.gameObject.SetActive(false);

			ClearEffects();

			LeagueIcon.cachedGameObject.SetActive(Rating > 0);
			RatingLabel.cachedGameObject.SetActive(Rating > 0);
			if (Rating > 0)
			{
				// Reached only with a non-null entry, because Rating is above 0 only when an entry
				// supplied it.
				LeagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(playerEntry.League));
			}

			highestComboLabel.text = playerData.ScoreData.HighestCombo.ToString() + "x";

			costumePreview.SetCostume(playerData.PlayerCostume, playerData.CurrentEquip);
		}

		public void DisplayRating()
		{
			// Unlike FillPlayerData, this falls back to 1500 when there is no entry, always shows
			// both widgets, and takes the icon from MultiplayerManager.PlayerLeague rather than
			// the entry's league.
			Rating = (playerEntry == null ? 1500 : playerEntry.Rating);
			LeagueIcon.cachedGameObject.SetActive(true);
			RatingLabel.cachedGameObject.SetActive(true);
			LeagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(MultiplayerManager.PlayerLeague));
		}

		public void PlayUpdateEffect()
		{
			if (updateEffect)
			{
				updateEffect.Play();
			}
		}

		public void ClearEffects()
		{
			int count = winFxInstances.Count;

			// Walks from the last instance down to the first, returning each to the pool before
			// the list is emptied.
			while (--count >= 0)
			{
				GameObjectPool.ReturnToPool(winFxInstances[count]);
			}
			winFxInstances.Clear();

			if (updateEffect)
			{
				// Passing true also clears the child particle systems.
				updateEffect.Clear(true);
			}
		}
	} 
}
