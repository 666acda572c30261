/*
 * Plain record linking a player's id and name to a league and rank.
 */
namespace CYVATRA.Multiplayer.ViewModels
{
    public class PlayerRankViewModel
    {
    	public int PlayerId { get; set; }
    	public string Name { get; set; }
    	public LeagueType League { get; set; }
    	public int Rank { get; set; }
    }
}
