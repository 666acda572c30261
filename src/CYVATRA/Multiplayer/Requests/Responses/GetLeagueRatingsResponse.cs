/*
 * Cached response with a five-minute lifetime that holds the minimum and maximum rating range of
 * the bronze, silver and gold leagues.
 */
using CYVATRA.Multiplayer.Utilities;
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class GetLeagueRatingsResponse : ICachedResponse
	{
		public GetLeagueRatingsResponse() { }

		public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

		public elbeRo.General.MinMaxInt BronzeRatings { get; set; }
		public elbeRo.General.MinMaxInt SilverRatings { get; set; }
		public elbeRo.General.MinMaxInt GoldRatings { get; set; }

		public elbeRo.General.MinMaxInt GetLeagueRatings(LeagueType league)
		{
			switch (league)
			{
				case LeagueType.Bronze:
					return BronzeRatings;
				case LeagueType.Silver:
					return SilverRatings;
				case LeagueType.Gold:
					return GoldRatings;
				// Any league other than these three gets a default-constructed MinMaxInt rather
				// than an exception.
				default:
					return new elbeRo.General.MinMaxInt();
			}
		}
	}
}
