/*
 * Plain pair of a numeric id and its LeagueType.
 */
namespace CYVATRA.Multiplayer.ViewModels
{
    public class LeagueModel
    {        
        public int ID { get; set; }
        public LeagueType Type { get; set; }                
    }
}
