/*
 * Achievement contract: read-only ids, title and description, plus a settable Progress, a settable
 * IsReportPending flag and Reset.
 */
namespace elbeRo.Social.Achievements
{
	public interface IAchievement
	{
		string AchievementsId { get; }

		string AchievementsReportId { get; }

		bool IsReportPending { get; set; }

		float Progress { get; set; }

		string Title { get; }

		string Description { get; }

		/// <summary>
		/// Reset archevimentes 
		/// </summary>
		void Reset();
	}
}
