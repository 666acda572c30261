/*
 * Holds one player's match outcome: player data, coin and bonus rewards and match result, all set
 * once in the constructor.
 */
using CYVATRA.Game;

namespace CYVATRA.Multiplayer.Level
{
    public class PlayerResult
    {
        public PlayerResult(PlayerData data, int coinReward, int bonusReward, MatchResult result)
        {
            PlayerData = data;
            Result = result;
            CoinReward = coinReward;
            BonusReward = bonusReward;
        }

        /// <summary>
        /// Read live from the player's score data, so it follows later score changes.
        /// </summary>
        public int Score { get { return PlayerData.ScoreData.CurrentScore; } }

        public int CoinReward { get; private set; }

        public int BonusReward { get; private set; }

        public PlayerData PlayerData { get; private set; }

        public MatchResult Result { get; private set; }
    }
}
