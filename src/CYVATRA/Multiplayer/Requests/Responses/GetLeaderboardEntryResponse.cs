/*
 * Cached response for one leaderboard entry, which expires five minutes after being cached.
 */
using CYVATRA.Multiplayer.ViewModels;
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class GetLeaderboardEntryResponse : ICachedResponse
	{
		public GetLeaderboardEntryResponse()
		{
		}

		public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

		public LeaderboardEntryViewModel Entry { get; set; }
	}
}
