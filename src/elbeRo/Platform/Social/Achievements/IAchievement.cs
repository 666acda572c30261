/*
 * One achievement with an id, a separate report id, a title and a description, plus a writable
 * progress value and a flag for a pending report.
 */
namespace elbeRo.Platform.Social.Achievements
{
	public interface IAchievement
	{
		string	AchievementsId			{ get; }
		string	AchievementsReportId	{ get; }
		
		bool	IsReportPending		{ set; get; }
		float	Progress				{ set; get; }
		string Title					{ get; }
		string Description				{ get; }

		void Reset();
	}
}
