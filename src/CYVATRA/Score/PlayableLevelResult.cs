/*
 * Holds the outcome of one playable level attempt as a poolable object; subclasses decide how
 * SaveScore stores it.
 */
using elbeRo.Platform;
using elbeRo.Pooling;
using CYVATRA.Level;
using SelriNex.Unity.Helpers;

namespace CYVATRA.Score {
    public abstract class PlayableLevelResult : IPoolObject, ILevelResult<PlayableLevelData> {
        public int NewStars { get; protected set; }

        public int PreviousStars { get; protected set; }

        public int Score { get; protected set; }

        public PlayableLevelData Level { get; protected set; }

        public bool Succeeded { get; protected set; }

        public abstract void SaveScore();

        #region IPoolObject
        /// <summary>
        /// Clears the level reference when pooled and sets Score and NewStars to -1.
        /// </summary>
        public virtual void OnReturnedToPool() {
            Level = null;
            Score = -1;
            NewStars = -1;
            PreviousStars = 0;
            Succeeded = false;
        }
        #endregion
    }

    public class RegularLevelResult : PlayableLevelResult {

        public RegularLevelResult(RegularLevelData level, int score, int stars, bool succeeded) {
            Level = level;
            Score = score;
            NewStars = stars;
            // Captured before SaveScore can raise WonStars, so it keeps the star count from before
            // this attempt.
            PreviousStars = level.WonStars;
            Succeeded = succeeded;
        }

        public RegularLevelData RegularLevel {
            get { return Level as RegularLevelData; }
        }

        /// <summary>
        /// Every result below three stars bumps the LevelFailedPowerUp counter, even a success.
        /// Stars only rise: with WonStars 2, a 1-star run leaves 2 and a 3-star run sets 3. Score
        /// is always added as coins, and NumTries always grows by one.
        /// </summary>
        public override void SaveScore() {
            if (NewStars < 3) {
                PlayerPrefsManager.SetInt("LevelFailedPowerUp", PlayerPrefsManager.GetInt("LevelFailedPowerUp", 0) + 1);
            }

            LocalPlayer.AddCredits(Score, MoneyType.Coin, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.LevelComplete, "Level Coins Collected");
            
            if (NewStars > RegularLevel.WonStars) {
                RegularLevel.WonStars = NewStars;
            }
            
            RegularLevel.NumTries += 1;
        }
    }
}
