/*
 * Carries the league that GetPreviousWinnersRequest sends under the LeagueId key.
 */
using CYVATRA.Multiplayer.Utilities;

namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetPreviousWinnersRequestDescription
	{
		public LeagueType LeagueType { get; set; }

		public GetPreviousWinnersRequestDescription() { }
	}
}
