/*
 * Saves the score of the stored current level result, then runs the show achievement check; it
 * does not block.
 */
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Score/Save Score")]
	public class SaveScore : AbstractShowAction
	{
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			Score.PlayableLevelResult result = Level.LevelManager.CurrentLevelResult;
			result.SaveScore();

			// check and report achievements
			Social.AchievementChecker.CheckAndReportShowAchievments();
		}
		#endregion
	}
}
