/*
 * Daily level response holding the level lines, a world id and a regular-show flag. Its cache
 * lifetime is MultiplayerManager.RemainingTime, read each time it is queried.
 */
using CYVATRA.Multiplayer.Caching;
using System;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests.Responses
{
    public class GetLevelRequestResponse : ICachedResponse
    {
        public GetLevelRequestResponse() { }

        public TimeSpan CacheExpiration => MultiplayerManager.RemainingTime;

        public List<string> Level { get; set; }
        public int WorldId { get; set; }
        public bool IsRegularShow { get; set; }
    }
}
