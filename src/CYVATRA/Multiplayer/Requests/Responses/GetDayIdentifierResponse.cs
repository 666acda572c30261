/*
 * Day identifier response. Its cache lifetime is Time, read as DateTime ticks, minus the current
 * UTC time, and a past Time gives a negative span.
 */
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class GetDayIdentifierResponse : ICachedResponse
	{
		public GetDayIdentifierResponse() { }

		public TimeSpan CacheExpiration => new DateTime(Time) - DateTime.UtcNow;

		public long Time { get; set; }
		public string DayIdentifier { get; set; }
	}
}
