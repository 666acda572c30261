/*
 * Plain record of a player's id, name and league.
 */
namespace CYVATRA.Multiplayer.ViewModels
{
    public class PlayerModel
    {        
        public int ID { get; set; }
        public string Name { get; set; }
        public LeagueType League { get; set; }        
    }
}
