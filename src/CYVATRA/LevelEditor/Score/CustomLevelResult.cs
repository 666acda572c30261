using SelriNex.Unity.Helpers.PlayerData;
using CYVATRA.LevelEditor.Level;
using CYVATRA.Score;

namespace CYVATRA.LevelEditor.Score
{
    /// <summary>
    /// Result of a played custom level; saving writes the stars onto the level data itself and pays
    /// out the score as coins.
    /// </summary>
    public class CustomLevelResult : PlayableLevelResult
    {
        /// <summary>
        /// Creates a new level result with score, stars and if the level is succeeded or not.
        /// </summary>
        /// <param name="score">The new score.</param>
        /// <param name="stars">The new stars.</param>
        /// <param name="succeeded">The succeeded state.</param>
        public CustomLevelResult(CustomLevelData level, int score, int stars, bool succeeded)
        {
            Level = level;
            Score = score;
            NewStars = stars;
            Succeeded = succeeded;
        }

        public CustomLevelData CustomLevel { get { return Level as CustomLevelData; } }

        /// <summary>
		/// Saves the score.
		/// </summary>
        public override void SaveScore()
        {
            // Overwrites rather than keeps the best, so a weaker replay lowers the stored stars.
            CustomLevel.WonStars = NewStars;
            // The whole score is credited as coins on every save, so saving the same result twice
            // pays twice.
            LocalPlayer.AddCredits(Score, MoneyType.Coin, PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");
        }
    }
}
