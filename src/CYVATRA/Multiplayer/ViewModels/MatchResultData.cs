/*
 * Plain record of one match outcome, carrying the ghost as a string rather than as a GhostData
 * object.
 */
using CYVATRA.Multiplayer.Level;

namespace CYVATRA.Multiplayer.ViewModels
{
    public class MatchResultData
    {
        public int PlayerId { get; set; }
        public int OpponentId { get; set; }
        public LeagueType League { get; set; }
        public MatchResult Result { get; set; }
        public string GhostData { get; set; }
        public int CostumeId { get; set; }
    }
}
