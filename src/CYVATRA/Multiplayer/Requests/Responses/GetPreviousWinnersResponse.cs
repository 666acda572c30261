/*
 * Previous winners response for one league. Its cache lifetime is
 * MultiplayerManager.RemainingTime, read each time it is queried, rather than a fixed span.
 */
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests.Responses
{
    public sealed class GetPreviousWinnersResponse : ICachedResponse
    {
        public GetPreviousWinnersResponse()
        {
        }

        public TimeSpan CacheExpiration => MultiplayerManager.RemainingTime;

        public LeagueType League { get; set; }
        public IList<PlayerRankViewModel> Winners { get; set; }
    }
}
