/*
 * Tracks which tricksets of a custom level are done and adapts play to the editor's test mode. The
 * constructor makes one flag per trickset, FinishedTrickset sets the flag at CurrentTricksetIndex
 * after the base handling, and AllTricksetsFinished reports whether every flag is set. In test
 * mode the edit-mode show is started and trick camera controls are turned off. GetLevelResult
 * builds a CustomLevelResult from audience satisfaction and the player's current score.
 */
using elbeRo.Singleton;
using CYVATRA.Level;

namespace CYVATRA.LevelEditor.Level
{
	public class CustomLevelController : PlayableLevelController
	{
		/// <summary>
		/// One flag per entry of level.Tricksets, sized once in the constructor, so tricksets added
		/// to the list later get no flag.
		/// </summary>
		bool[] finishedTricksets;

		public CustomLevelController(CustomLevelData level) : base(level)
		{
			finishedTricksets = new bool[level.Tricksets.Count];
		}

		/// <summary>
		/// Returns the underlying CustomLevelData
		/// </summary>
		public CustomLevelData CustomLevel
		{
			// Yields null rather than throwing when Level is not a CustomLevelData.
			get { return Level as CustomLevelData; }
		}

		public override bool AllowTrickCameraControls
		{
			get { return Utilities.IsTestMode == false; }
		}

		public bool AllTricksetsFinished
		{
			get
			{
				// With no tricksets the loop never runs and the property reports true.
				for(int i = 0; i < finishedTricksets.Length; i++)
				{
					if(finishedTricksets[i] == false)
					{
						return false;
					}
				}

				return true;
			}
		}

		public override void StartShowRuntime()
		{
			if(Utilities.IsTestMode)
			{
				CurrentShowRuntime = CYVATRA.Show.ShowRuntimeManager.StartShow(Settings.EditModeShow, this);
			}
			else
			{
				base.StartShowRuntime();
			}
		}

		public override CYVATRA.Score.PlayableLevelResult GetLevelResult()
		{
			int stars = CYVATRA.GameLogic.GameSettings.GetStarsBySatisfaction(MonoBehaviourSingleton<CYVATRA.Show.Audience>.Instance.Satisfaction);

			int score = LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore;

			if(CYVATRA.Platform.IAP.IAPManager.HasCoinDoubler)
			{
				// Only this local copy is doubled; CurrentScore keeps its value.
				score *= 2;
			}

			bool passedObjective = MonoBehaviourSingleton<CYVATRA.Show.Audience>.Instance.Satisfaction >= 50;

			return new Score.CustomLevelResult(CustomLevel, score, stars, passedObjective);
		}

		public override void FinishedTrickset()
		{
			base.FinishedTrickset();

			// CurrentTricksetIndex must lie within the flag array, or this throws
			// IndexOutOfRangeException.
			finishedTricksets[CurrentTricksetIndex] = true;
		}
	}
}
