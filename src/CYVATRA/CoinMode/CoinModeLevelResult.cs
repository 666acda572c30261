/*
 * Records a coin-mode run as succeeded and pays its score out as coins.
 */
using CYVATRA.Score;

namespace CYVATRA.CoinMode
{
	public class CoinModeLevelResult : PlayableLevelResult
	{
        public CoinModeLevelResult(CoinModeLevelData level, int score)
        {
            Level = level;
            Score = score;
            Succeeded = true;
        }

        public CoinModeLevelData CoinLevel
        {
            get
            {

                return Level as CoinModeLevelData;
            }
        }

        public override void SaveScore()
        {
            // Adds the whole score, already doubled by the controller when the doubler applies, to
            // the player's coin credits as a level-complete update.
            LocalPlayer.AddCredits(Score, MoneyType.Coin, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");
        }
    }
}
