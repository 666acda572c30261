/*
 * Serializable record of one leaderboard row, holding the current and previous rank side by side
 * with league, rating and match count.
 */
namespace CYVATRA.Multiplayer.ViewModels
{
    [System.Serializable]
    public class LeaderboardEntryViewModel
    {
        public int PlayerId { get; set; }
        public int Rank { get; set; }
        public int PreviousRank { get; set; }
        
        public LeagueType League { get; set; }
        public string Username { get; set; }
        public int CostumeId { get; set; }
        
        public int MatchCount { get; set; }

        public int Rating { get; set; }

    }
}
