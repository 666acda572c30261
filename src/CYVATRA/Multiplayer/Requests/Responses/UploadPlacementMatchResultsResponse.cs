/*
 * Response to placement match results, holding the league the player was assigned to.
 */
using CYVATRA.Multiplayer.Utilities;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class UploadPlacementMatchResultsResponse : IResponse
	{
		public UploadPlacementMatchResultsResponse() { }

		public LeagueType League { get; set; }
	}
}
