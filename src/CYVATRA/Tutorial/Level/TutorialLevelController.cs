/*
 * Level controller for tutorial levels. It builds the end-of-level result from audience
 * satisfaction and the player's current score, and starts the show defined in the tutorial level
 * data. Coins for stars not earned before are added to the score, and success requires a
 * satisfaction of at least 50.
 */
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Platform.IAP;
using CYVATRA.Score;
using CYVATRA.Show;
using CYVATRA.Tutorial.Score;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;
using TutorialLevelData = CYVATRA.Tutorial.Level.TutorialLevelData;

namespace CYVATRA.Tutorial.Level
{
    public class TutorialLevelController : PlayableLevelController
    {
        public TutorialLevelController(TutorialLevelData level)
            : base(level)
        { }

        public TutorialLevelData TutorialLevel { get { return this.Level as TutorialLevelData; } }

        public override PlayableLevelResult GetLevelResult()
        {
            // Stars come from the audience satisfaction at the moment the result is requested.
            int stars = GameSettings.GetStarsBySatisfaction(CYVATRA.Show.Audience.Instance.Satisfaction);
            int score = LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore;

            if (IAPManager.HasCoinDoubler)
            {
                // Doubling comes before the star coins are added, so those coins are not doubled.
                score *= 2;
            }

            // For example, stars 3 and WonStars 1 add the coins for stars 2 and 3, while a replay
            // that earns 1 star adds none.
            for (int i = 0; i <= stars; i++)
            {
                if (i > TutorialLevel.WonStars)
                {
                    int coins = GameSettings.GetLevelStarCoins(i);
                    score += coins;
                }
            }

            // Success depends only on satisfaction, not on stars or score; 49 fails and 50
            // succeeds.
            bool succeded = CYVATRA.Show.Audience.Instance.Satisfaction >= 50;
            return new TutorialLevelResult(TutorialLevel, score, stars, succeded);
        }

        public override void StartShowRuntime()
        {
            this.CurrentShowRuntime = ShowRuntimeManager.StartShow(this.TutorialLevel.ShowSettings, this);
        }
    }
}
