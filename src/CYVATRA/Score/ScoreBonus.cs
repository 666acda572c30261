using elbeRo.Pooling;

namespace CYVATRA.Score
{
	/// <summary>
	/// One award of points, taken from the object pool and given to ScoreManager.AddScore.
	/// </summary>
	public class ScoreBonus : IPoolObject
	{
		public int Points { get; set; }

		public string Description { get; set; }

		public bool ShowMessage { get; set; }

		public bool UseMultiplier { get; set; }

		public bool ShowComboAchievement { get; set; }

		public ScoreBonus()
		{
			OnReturnedToPool();
		}

		public void OnReturnedToPool()
		{
			Points = 0;
			Description = null;
			ShowMessage = true;
			UseMultiplier = true;
			ShowComboAchievement = true;
		}
	}
}
