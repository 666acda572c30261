using elbeRo.Platform.Social.Achievements;

namespace CYVATRA
{
	/// <summary>
	/// The game's achievements (ShoppingTime, Amazing, ShowMaster, ...), set up in its data.
	/// </summary>
	public class CYVATRAAchievementsManager : AbstractAchievementsManager<CYVATRAAchievementsManager>
	{
	}
}
