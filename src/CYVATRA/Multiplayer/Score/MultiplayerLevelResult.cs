/*
 * Joins both players' results into a level result whose score, won coins and success flag come
 * from the user's side; SaveScore then credits those coins.
 */
using SelriNex.Unity.Helpers.PlayerData;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Score;


namespace CYVATRA.Multiplayer.Score
{
    public class MultiplayerLevelResult : PlayableLevelResult
    {
		#region Properties

		public MultiplayerLevelResult(MultiplayerLevelData multiplayerLevel, PlayerResult leftPlayerResult, PlayerResult rightPlayerResult)
		{
			Level = multiplayerLevel;
			LeftPlayerResult = leftPlayerResult;
			RightPlayerResult = rightPlayerResult;
			Score = UserResult.Score;
			// Coins and bonus are summed: a coin reward of 50 and a bonus of 20 give WonCoins 70.
			WonCoins = UserResult.CoinReward + UserResult.BonusReward;
			Succeeded = UserResult.Result == MatchResult.Win;
		}

		public MultiplayerLevelData MultiplayerLevel
		{
			get { return Level as MultiplayerLevelData; }
		}

		public PlayerResult LeftPlayerResult { get; private set; }

		public PlayerResult RightPlayerResult { get; private set; }

		/// <summary>
		/// Chooses the right result whenever the left player is not the user, including when
		/// neither is.
		/// </summary>
		public PlayerResult UserResult { get { return LeftPlayerResult.PlayerData.IsUser ? LeftPlayerResult : RightPlayerResult; } }
		
		public int WonCoins { get; private set; }

		#endregion


		#region Public Functions

		public override void SaveScore()
		{
			// Save player coins
			LocalPlayer.AddCredits(WonCoins, MoneyType.Coin, PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");
		}

		#endregion
	}
}
