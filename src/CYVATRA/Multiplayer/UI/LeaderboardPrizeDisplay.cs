using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Game.Costumes;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.ViewModels;

/// <summary>
/// Displays the league reward information for the player to check what prices can be won.
/// </summary>
namespace CYVATRA.Multiplayer.UI
{
	public class LeaderboardPrizeDisplay : CachedMonoBehaviour
	{
		[SerializeField]
		private UISprite backgroundSprite;

		[SerializeField]
		private List<PrizeItemDisplay> prizeDisplays;

		[SerializeField]
		private List<UILabel> previousWinnerLabels;

		[SerializeField]
		private List<LeagueColorMapping> leagueColorMappings;

		public void UpdateData(LeagueType league, GetLeagueRewardsResponse rewardsResponse,
			GetPreviousWinnersResponse winnersResponse)
		{
			UpdatePrizeBackground(league);

			UpdatePreviousWinners(winnersResponse);

			UpdatePrizeDisplays(rewardsResponse);
		}

		public void UpdatePrizeBackground(LeagueType league)
		{
			var mapping = leagueColorMappings.Find(m => m.league == league);
			if (backgroundSprite && mapping.gradient != null)
			{
				backgroundSprite.gradientTop = mapping.gradient.Evaluate(0);
				backgroundSprite.gradientBottom = mapping.gradient.Evaluate(1);
			}
		}

		public void UpdatePrizeDisplays(GetLeagueRewardsResponse rewardsResponse)
		{
			if (rewardsResponse != null)
			{
				var rewardList = rewardsResponse.Rewards.OrderBy(r => r.MinRank).ToList();
				var costumeCatalog = CostumeDatabase.GetAllItems();

				for (int i = 0; i < prizeDisplays.Count; i++)
				{
					if (rewardList.Count > i)
					{
						var reward = rewardList[i];
						var display = prizeDisplays[i];

						if (display.costumeIcon)
						{
							if (reward.CostumeRewardId.HasValue)
							{
								var item = CostumeDatabase.GetCostumeItem(reward.CostumeRewardId.Value);
								if (item)
								{
									display.costumeIcon.ApplySerializedSprite(item.PreviewImage);
								}
							}
							display.costumeIcon.enabled = reward.CostumeRewardId.HasValue;
						}

						if (display.coinsLabel)
						{
							display.coinsLabel.text = reward.CoinReward.IntToStringCulture();
						}

						if (display.bracketLabel)
						{
							display.bracketLabel.text = reward.MinRank + (reward.MaxRank.HasValue && reward.MaxRank.Value > 0 ? " - " + reward.MaxRank : "+");
						}
					}
					else
					{
						#if UNITY_EDITOR || UNITY_DEVELOPMENT_BUILD || UNITY_IOS
						Debug.LogWarning("No reward info found for prize display " + i);
						#endif
					}
				}
			}
			else
			{
				for (int i = 0; i < prizeDisplays.Count; i++)
				{
					var display = prizeDisplays[i];

					if (display.costumeIcon)
					{
						display.costumeIcon.enabled = false;
					}

					if (display.coinsLabel)
					{
						display.coinsLabel.text = "---";
					}

					if (display.bracketLabel)
					{
						display.bracketLabel.text = "---";
					}
				}
			}
		}

		public void UpdatePreviousWinners(GetPreviousWinnersResponse winnersResponse)
		{
			for (int i = 0; i < previousWinnerLabels.Count; i++)
			{
				var displayText = "-------";

				bool hasWinners = winnersResponse != null && winnersResponse.Winners.Count > i;

				if (hasWinners)
				{
					bool isPlayer = winnersResponse.Winners[i].PlayerId == MultiplayerManager.PlayerId;
					displayText = isPlayer ? LocalPlayer.CurrentPlayerData.PlayerName : winnersResponse.Winners[i].Name;
				}

				previousWinnerLabels[i].text = displayText;
			}
		}

		#region Internal classes
		[Serializable]
		public struct LeagueColorMapping
		{
			public LeagueType league;
			public Gradient gradient;
		}

		[Serializable]
		public struct PrizeItemDisplay
		{
			public UISprite backgroundIcon;
			public UISprite costumeIcon;
			public UILabel coinsLabel;
			public UILabel bracketLabel;
		}
		#endregion
	} 
}
