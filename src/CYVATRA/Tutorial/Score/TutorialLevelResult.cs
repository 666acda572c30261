/*
 * Result of a tutorial level. WonStars is captured as PreviousStars when the result is built.
 * Saving pays the score out as coins and raises the stored stars only when the new count is
 * higher.
 */
using CYVATRA.Score;
using CYVATRA.Tutorial.Level;
using SelriNex.Unity.Helpers.PlayerData;

namespace CYVATRA.Tutorial.Score
{
    using Level;

    public class TutorialLevelResult : PlayableLevelResult
    {
        public TutorialLevelResult(TutorialLevelData level, int score, int stars, bool succeeded)
        {
            this.Level = level;
            this.Score = score;
            this.NewStars = stars;
            // This is read before SaveScore can change WonStars, so it holds the count from before
            // this run.
            this.PreviousStars = level.WonStars;
            this.Succeeded = succeeded;
        }

        public TutorialLevelData TutorialLevel { get { return this.Level as TutorialLevelData; } }

        public override void SaveScore()
        {
            LocalPlayer.AddCredits(this.Score, MoneyType.Coin, PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");

            // The stored best is never lowered; earning 1 star after a 3-star run leaves WonStars
            // at 3.
            if (this.NewStars > this.TutorialLevel.WonStars)
            {
                this.TutorialLevel.WonStars = this.NewStars;
            }
        }
    }
}
