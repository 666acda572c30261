/*
 * Holds one player's match outcome: the data, coin reward and result are fixed at construction,
 * while the score is read live from the player's score data.
 */
namespace CYVATRA.Multiplayer.Score
{
	public class PlayerResult
	{
		public int Score
		{
			get
			{
				return this.PlayerData.ScoreData.CurrentScore;
			}
		}

		public int CoinReward { get; private set; }

		public Game.PlayerData PlayerData { get; private set; }

		public MatchResult Result { get; private set; }

		public PlayerResult(Game.PlayerData data, int coinReward, MatchResult result)
		{
			this.PlayerData = data;
			this.Result = result;
			this.CoinReward = coinReward;
		}
	}
}
