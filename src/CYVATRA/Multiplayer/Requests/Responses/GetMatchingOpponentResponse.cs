/*
 * Response naming the matched opponent's leaderboard entry and that opponent's ghost data string.
 */
using CYVATRA.Multiplayer.ViewModels;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class GetMatchingOpponentResponse : IResponse
	{
		public GetMatchingOpponentResponse() { }

		public LeaderboardEntryViewModel OpponentEntry { get; set; }
		public string GhostData { get; set; }
	}
}
