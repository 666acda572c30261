/*
 * Response to reward collection, holding the player's rank and the reward received.
 */
using CYVATRA.Multiplayer.ViewModels;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class CollectRewardResponse : IResponse
	{
		public CollectRewardResponse() { }

		public int PlayerRank { get; set; }
		public RewardViewModel Reward { get; set; }
	}
}
