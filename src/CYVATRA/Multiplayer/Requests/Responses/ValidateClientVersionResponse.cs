/*
 * Cached version check response with a five-minute lifetime, stating validity and the required
 * version.
 */
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class ValidateClientVersionResponse : ICachedResponse
	{
		public ValidateClientVersionResponse() { }

		public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

		public bool Valid { get; set; }
		public string RequiredVersion { get; set; }
	}
}
