/*
 * Cached leaderboard response with a five-minute lifetime. It holds the league and that league's
 * list of entry view models.
 */
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class GetLeaderboardResponse : ICachedResponse
	{
		public GetLeaderboardResponse() { }

		public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

		public LeagueType League { get; set; }
		public IList<LeaderboardEntryViewModel> Entries { get; set; }
	}
}
