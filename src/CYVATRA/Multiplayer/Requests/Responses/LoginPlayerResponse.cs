/*
 * Cached login response with a five-minute lifetime. It holds the session token, the day
 * identifier and the player model.
 */
using CYVATRA.Multiplayer.ViewModels;
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
    public sealed class LoginPlayerResponse : ICachedResponse
    {
        public LoginPlayerResponse() { }

        public TimeSpan CacheExpiration => TimeSpan.FromMinutes(5);

        public string LoginToken { get; set; }
        public string DayIdentifier { get; set; }
        public PlayerModel Player { get; set; }
    }
}
