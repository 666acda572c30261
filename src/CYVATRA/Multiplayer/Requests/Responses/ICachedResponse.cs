/*
 * A response that also states how long it may stay cached.
 */
using System;

namespace CYVATRA.Multiplayer.Requests.Responses
{
    public interface ICachedResponse : IResponse
    {
        TimeSpan CacheExpiration { get; }
    }
}
