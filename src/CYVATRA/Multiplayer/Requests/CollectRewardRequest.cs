/*
 * Sessioned POST to the reward-collection endpoint; it adds no body fields, so only the login
 * token header identifies the player.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class CollectRewardRequest : AbstractSessionedHttpPostRequest
	{
		public CollectRewardRequest()
		{
		}

		public override string UrlPostfix => "/api/Rewards/CollectReward";
	}
}
