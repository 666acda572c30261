/*
 * Carries the league that GetLeaderboardRequest sends under the LeagueId key.
 */
using CYVATRA.Multiplayer.Utilities;

namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetLeaderboardRequestDescription
	{
		public LeagueType LeagueType { get; set; }

		public GetLeaderboardRequestDescription() { }
	}
}
