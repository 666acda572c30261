/*
 * Cached player response with a five-minute lifetime, wrapping the player model.
 */
using CYVATRA.Multiplayer.ViewModels;
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class GetPlayerResponse : ICachedResponse
	{
		public GetPlayerResponse() { }

		public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

		public PlayerModel Player { get; set; }
	}
}
