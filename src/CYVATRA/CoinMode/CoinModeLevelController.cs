/*
 * Plays a coin-mode level with retry disabled and turns the score into a coin result at the end.
 * GetLevelResult reads the local player's current score and doubles it when the coin doubler has
 * been bought. For example, 120 becomes 240, which is then wrapped in a CoinModeLevelResult.
 */
using CYVATRA.Platform.IAP;
using elbeRo.Utilities;
using CYVATRA.Level;
using CYVATRA.Score;
using CYVATRA.UI.World;
using SelriNex.Unity.Helpers;
using UnityEngine;

namespace CYVATRA.CoinMode
{
	public class CoinModeLevelController : PlayableLevelController
	{
        public CoinModeLevelController(CoinModeLevelData level) : base(level)
        {
        }

        public override bool CanRetryLevel
        {
            get
            {
                return false;
            }
        }

        public CoinModeLevelData CoinLevel
        {
            get
            {
                return Level as CoinModeLevelData;
            }
        }

        public override PlayableLevelResult GetLevelResult()
        {
            int score = LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore;
            if (IAPManager.HasCoinDoubler)
            {
                score *= 2;
            }
            return new CoinModeLevelResult(CoinLevel, score);

        }
    }
}
