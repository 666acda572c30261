/*
 * Holds the player id that GetLeaderboardEntryRequest sends under the PlayerId key.
 */
using CYVATRA.Multiplayer.Utilities;

namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetLeaderboardEntryRequestDescription
	{
		public int PlayerId { get; set; }

		public GetLeaderboardEntryRequestDescription() { }
	}
}
