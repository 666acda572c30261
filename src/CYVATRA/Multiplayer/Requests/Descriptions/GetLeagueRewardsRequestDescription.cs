/*
 * Carries the league that GetLeagueRewardsRequest sends under the lowercase id key.
 */
using CYVATRA.Multiplayer.Utilities;

namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetLeagueRewardsRequestDescription
	{
		public LeagueType LeagueType { get; set; }

		public GetLeagueRewardsRequestDescription() { }
	}
}
