using CYVATRA.Game.Dolphin;
using CYVATRA.GameLogic;
using CYVATRA.Score;
using CYVATRA.Show;
using elbeRo.Singleton;
using CYVATRA.Attributes;

namespace CYVATRA.Level
{
	/// <summary>
	/// Regular level controller.
	/// </summary>
	public class RegularLevelController : PlayableLevelController
	{
        /// <summary>
        /// Gets the converted level.
        /// </summary>
        public RegularLevelData RegularLevel
        {
            get
            {
                return Level as RegularLevelData;
            }
        }

		/// <summary>
		/// Creates a level resault.
		/// </summary>
		public override PlayableLevelResult GetLevelResult()
		{
			// Stars come only from the audience satisfaction at the end of the show.
			int starsWon = GameSettings.GetStarsBySatisfaction(Audience.Instance.Satisfaction);
			int score = LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore;
			// The coin doubler applies to the show score only, before star coins are added.
			if (Platform.IAP.IAPManager.HasCoinDoubler)
			{
				score *= 2;
			}
			// Star coins are paid only for stars above the best stored count: with 1 star stored
			// and 3 won, coins for stars 2 and 3 are added.
			for(int i = 0; i <= starsWon;i++)
			{
				if(i > RegularLevel.WonStars)
				{
					int starCoins = GameSettings.GetLevelStarCoins(i);
					score += starCoins;
				}
			}

			// Pass depends on satisfaction of 50 or more, independent of the stars.
			bool passed = Audience.Instance.Satisfaction >= 50;
			return new RegularLevelResult(RegularLevel, score, starsWon, passed);
		}

        /// <summary>
        /// Creates a new instance of RegularLevelController.
        /// </summary>
        /// <param name="level">The level.</param>
        public RegularLevelController(RegularLevelData level) : base(level)
        {
		}
	}
}
