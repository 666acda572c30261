/*
 * Reward band for one league; MaxRank and CostumeRewardId are nullable, so either may be absent.
 */
namespace CYVATRA.Multiplayer.ViewModels
{
    public class RewardViewModel
    {
        public LeagueType League { get; set; }
        public int MinRank { get; set; }
        public int? MaxRank { get; set; }

        public int CoinReward { get; set; }
        public int? CostumeRewardId { get; set; }
    }
}
