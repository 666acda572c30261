/*
 * Static entry point for multiplayer that wraps a server client, persists the player's id, league
 * and placement score in player prefs, and keeps league timing and server responses in an expiring
 * cache. Login runs through LoginPlayer, which first creates a player when no id is stored and
 * then hands off to LoginPlayerInternal to fill LocalPlayer and IsLoggedIn. GetDayIdentifier sets
 * the league end time and, when the day identifier differs from the cached one, clears the
 * per-league daily cache and requests the new daily level. Match uploads reset and then record
 * LastRatingChange, and placement flows read and write the stored league.
 */
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests;
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Score;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using System;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  public static class MultiplayerManager
  {
    /// <summary>
    /// Keys used with PlayerPrefsManager survive between sessions, while the remaining keys address
    /// entries in Cache that can expire.
    /// </summary>
    private const string PlayerIdKey = "Multiplayer.PlayerId";
    private const string PlayerLeagueKey = "Multiplayer.PlayerLeague";
    private const string PlacementMatchKey = "Multiplayer.Placement.Result";
    private const string LeagueEndKey = "LeagueEndTime";
    private const string LastRewardCheckKey = "LastRewardCheck";
    /// <summary>
    /// The leaderboard keys act as prefixes: the player id or the league name is appended to form
    /// the real cache key.
    /// </summary>
    private const string GetLeaderboardEntryKey = "GetLeaderboardEntry";
    private const string GetLeaderboardDailyLevelKey = "GetLevel";
    private const string CurrentLevelIdKey = "CurrentLevelId";
    private const string GetLeaderboardKey = "GetLeaderboard";
    private const string GetPreviousWinnersKey = "GetPreviousWinners";
    private const string GetLeagueRewardsKey = "GetLeagueRewards";
    private static Action<GetDayIdentifierRequest> dayIdentifierFailed = null;
    private static Action<GetDailyLevelRequest, GetLevelRequestResponse> getDailyLevelCompleted = null;
    private static Action<GetDailyLevelRequest> getDailyLevelFailed = null;
    private static Action<GetLeaderboardRequest, GetLeaderboardResponse> getLeagueLeadersCompleted = null;
    private static Action<GetLeaderboardRequest> getLeagueLeadersFailed = null;
    private static Action<GetLeagueRatingsRequest, GetLeagueRatingsResponse> getLeagueRatingsCompleted = null;
    private static Action<GetLeagueRatingsRequest> getLeagueRatingsFailed = null;
    private static Action<GetPreviousWinnersRequest, GetPreviousWinnersResponse> getPreviousWinnersCompleted = null;
    private static Action<GetPreviousWinnersRequest> getPreviousWinnersFailed = null;
    private static Action<GetLeagueRewardsRequest, GetLeagueRewardsResponse> getLeagueRewardsCompleted = null;
    private static Action<GetLeagueRewardsRequest> getLeagueRewardsFailed = null;
    private static Action<CollectRewardRequest, CollectRewardResponse> collectRewardCompleted = null;
    private static Action<CollectRewardRequest> collectRewardFailed = null;
    private static Action<GetGhostDataRequest, GetGhostDataResponse> getGhostDataCompleted = null;
    private static Action<GetGhostDataRequest> getGhostDataFailed = null;
    private static Action<GetMatchingOpponentRequest, GetMatchingOpponentResponse> getMatchingOpponentCompleted = null;
    private static Action<GetMatchingOpponentRequest> getMatchingOpponentFailed = null;
    private static Action<UploadMatchResultRequest> uploadMatchResultFailed = null;
    private static Action<UploadPlacementMatchResultsRequest, UploadPlacementMatchResultsResponse> uploadPlacementMatchResultsCompleted = null;
    private static Action<UploadPlacementMatchResultsRequest> uploadPlacementMatchResultsFailed = null;

    //Multiplayer login
    public static int PlayerId
    {
      get
      {
        // A missing key yields -1, which LoginPlayer takes to mean that a new server player must
        // be created.
        return elbeRo.Platform.PlayerPrefsManager.GetInt(PlayerIdKey, -1, null);
      }
      private set
      {
        // Saving right after each write keeps the id on disk even if the app quits before prefs
        // are flushed elsewhere.
        elbeRo.Platform.PlayerPrefsManager.SetInt(PlayerIdKey, value, null);
        elbeRo.Platform.PlayerPrefsManager.Save();
        Debug.Log("Multiplayer PlayerId Received: " + value);
      }
    }
    public static LeagueType PlayerLeague
    {
      get
      {
        // A missing key yields the enum value for -1, which is LeagueType.None only if that member
        // has the value -1.
        return (LeagueType)elbeRo.Platform.PlayerPrefsManager.GetInt(PlayerLeagueKey, -1, null);
      }
      private set
      {
        elbeRo.Platform.PlayerPrefsManager.SetInt(PlayerLeagueKey, (int)value, null);
        elbeRo.Platform.PlayerPrefsManager.Save();
      }
    }
    public static PlayerModel LocalPlayer { get; private set; } = null;

    public static LeaderboardEntryViewModel PlayerEntry
    {
      get
      {
        // The entry is looked up under the prefix plus the current PlayerId, so changing the id
        // points this at a different cache entry; it returns null when nothing is cached.
        var cached = Cache.GetObject<GetLeaderboardEntryResponse>(GetLeaderboardEntryKey + PlayerId);
        return cached?.Entry;
      }
    }

    //Leaderboards
    public static DateTime LeagueEndTime
    {
      get
      {
        var value = DateTime.MinValue;
        // When the entry is missing or expired, an error is logged and whatever TryGetObject wrote
        // to value is still returned.
        if (Cache.TryGetObject<DateTime>(LeagueEndKey, out value) != CacheState.Valid)
        {
          Debug.LogError("League end time was not cached yet!");
        }
        return value;
      }
      // The lifetime is the time left until the end itself, so the entry lapses when the league
      // ends; an end three hours ahead gives a three-hour lifetime.
      private set { Cache.SetObject(LeagueEndKey, value, value - DateTime.UtcNow); }
    }
    public static DateTime LastRewardCheck
    {
      get
      {
        var value = DateTime.MinValue;
        // A missing or expired check is reported as DateTime.MinValue, meaning the check has not
        // been done this league.
        if (Cache.TryGetObject<DateTime>(LastRewardCheckKey, out value) != CacheState.Valid)
        {
          value = DateTime.MinValue;
        }
        return value;
      }
      set
      {
        // Using RemainingTime as the lifetime ties the stored check to the current league, and it
        // reads LeagueEndTime, which logs an error if that was not cached first.
        Cache.SetObject(LastRewardCheckKey, value, RemainingTime);
      }
    }

    public static TimeSpan RemainingTime
    {
      // This becomes negative once the league end has passed.
      get { return LeagueEndTime - DateTime.UtcNow; }
    }

    public static GetLevelRequestResponse CurrentDailyLevel
    {
      get
      {
        GetLevelRequestResponse response = null;
        // On a cache miss a fetch is started and the possibly null response is returned at once,
        // so callers must read this property again after the request finishes.
        if (Cache.TryGetObject<GetLevelRequestResponse>(GetLeaderboardDailyLevelKey, out response) != CacheState.Valid)
        {
          GetDailyLevel();
        }
        return response;
      }
    }

    /// <summary>
    /// The client is built once, at static initialisation, from Settings.ServerURL.
    /// </summary>
    public static MyDolphinShowServer Server { get; private set; } = new MyDolphinShowServer(Settings.ServerURL);
    public static bool IsLoggedIn { get; private set; } = false;
    public static string LoginToken
    {
      get
      {
        // The token comes from the login response cached under the server's login key and is null
        // when no login response is cached.
        var cached = Cache.GetObject<LoginPlayerResponse>(MyDolphinShowServer.LoginTokenKey);
        return cached?.LoginToken;
      }
    }

    public static int LastRatingChange { get; private set; } = 0;
    public static bool LeagueChanged { get; private set; } = false;
    public static LeaderboardEntryViewModel OpponentEntry { get; set; } = null;
    public static bool ChallengedOpponent { get; set; } = false;

    public static int PlacementMatchResult
    {
      get
      {
        return elbeRo.Platform.PlayerPrefsManager.GetInt(PlacementMatchKey, -1, null);
      }
      private set
      {
        elbeRo.Platform.PlayerPrefsManager.SetInt(PlacementMatchKey, value, null);
        elbeRo.Platform.PlayerPrefsManager.Save();
      }
    }

    /// <summary>
    /// Both outcomes go to one callback: a response on success, null on failure.
    /// </summary>
    public static void ValidateClientVersion(Action<ValidateClientVersionResponse> onCompleted)
    {
      Server.ValidateClientVersion(
        (ValidateClientVersionRequest request, ValidateClientVersionResponse response)=>
        {
          onCompleted(response);
        },
        (ValidateClientVersionRequest request)=>
        {
          onCompleted(null);
        });
    }

    public static void LoginPlayer(Action<bool> onCompleted)
    {
      // No stored id means this device has no server player yet, so one is created with a random
      // name before logging in.
      if (PlayerId == -1)
      {
        var description = new CreatePlayerRequestDescription()
        {
          Name = MultiplayerUtilities.GenerateRandomUsername(),
        };

        Server.CreatePlayer(description,
          (CreatePlayerRequest request, CreatePlayerResponse response) =>
          {
            // The new id is stored before logging in, so later launches skip creation even if this
            // login fails.
            PlayerId = response.Id;
            LoginPlayerInternal(onCompleted);
          },
          (CreatePlayerRequest request) =>
          {
            onCompleted(false);
          });
      }
      else
      {
        LoginPlayerInternal(onCompleted);
      }
    }

    static void LoginPlayerInternal(Action<bool> onCompleted)
    {
      var description = new LoginPlayerRequestDescription()
      {
        Id = PlayerId
      };

      Server.LoginPlayer(description, 
        (LoginPlayerRequest request, LoginPlayerResponse response)=>
        {
          IsLoggedIn = true;
          LocalPlayer = response.Player;
          // The change is true only when a league was stored before and differs from the server's;
          // stored Bronze with server Silver gives true, stored None gives false. The comparison
          // must run before the stored league is overwritten on the next line.
          LeagueChanged = PlayerLeague != LeagueType.None &&
                          PlayerLeague != LocalPlayer.League;
          PlayerLeague = response.Player.League;
          onCompleted(true);
        },
        (LoginPlayerRequest request) =>
        {
          onCompleted(false);
        });
    }

    /// <summary>
    /// Repeats the login-time league comparison against the in-memory LocalPlayer, so it needs a
    /// successful login first or LocalPlayer is null.
    /// </summary>
    public static void CheckPlayerLeagueChanged()
    {
      LeagueChanged = PlayerLeague != LeagueType.None &&
                      PlayerLeague != LocalPlayer.League;
      PlayerLeague = LocalPlayer.League;
    }

    /// <summary>
    /// Switching id drops the logged-in state and the stored league and placement result, so
    /// LoginPlayer must run again before the player data is usable.
    /// </summary>
    public static void ChangePlayerId(int newId)
    {
      PlayerId = newId;
      LocalPlayer = null;
      Cache.ClearCache("GetLeaderboardEntry" + PlayerId);
      PlayerLeague = LeagueType.None;
      IsLoggedIn = false;
      PlacementMatchResult = -1;
    }

    //Leaderboard Daily Data
    public static void GetDayIdentifier(Action onComplete = null)
    {
      // The cached identifier is read before the request so that the comparison uses the previous
      // day's value.
      var cached = Cache.GetObject<GetDayIdentifierResponse>(MyDolphinShowServer.DayIdentifierKey);
      Server.GetDayIdentifier(
        (GetDayIdentifierRequest req, GetDayIdentifierResponse res) =>
        {
          // The server time is taken as a tick count for the DateTime constructor.
          LeagueEndTime = new DateTime(res.Time);
          var newDayIdentifier = res.DayIdentifier;
          // A missing cached identifier counts as a new day and also triggers the refresh.
          if (cached == null || cached.DayIdentifier != newDayIdentifier)
          {
            RefreshLeaderboardDailyData();
          }

          // onComplete runs only on success; a failed request calls nothing.
          if (onComplete != null)
          {
            onComplete();
          }
        },
        (GetDayIdentifierRequest req) =>
        {
        });
    }

    public static void GetDailyLevel()
    {
      Server.GetDailyLevel(
        (GetDailyLevelRequest req, GetLevelRequestResponse res) =>
        {
        },
        (GetDailyLevelRequest req) =>
        {
        });
    }

    public static void GetLeaderboard(LeagueType league)
    {
      var requestDesc = new GetLeaderboardRequestDescription()
      {
        LeagueType = league,
      };

      Server.GetLeaderboard(requestDesc,
        (GetLeaderboardRequest request, GetLeaderboardResponse response) =>
        {
        },
        (GetLeaderboardRequest request) =>
        {
        });

    }

    /// <summary>
    /// The optional callback reports true on success and false on failure.
    /// </summary>
    public static void GetUserEntry(int playerId, Action<bool> onComplete = null)
    {
      var requestDesc = new GetLeaderboardEntryRequestDescription()
      {
        PlayerId = playerId,
      };

      Server.GetLeaderboardEntry(requestDesc,
        (GetLeaderboardEntryRequest request, GetLeaderboardEntryResponse response) =>
        {
          if (onComplete != null)
          {
            onComplete(true);
          }
        },
        (GetLeaderboardEntryRequest request) =>
        {
          if (onComplete != null)
          {
            onComplete(false);
          }
        });
    }

    public static void GetLeaderboardRatings()
    {
      Server.GetLeaderboardRatings(
        (GetLeagueRatingsRequest request, GetLeagueRatingsResponse response) =>
        {
        },
        (GetLeagueRatingsRequest request) =>
        {
        });
    }

    /// <summary>
    /// The four requests start independently, with no ordering between their completions.
    /// </summary>
    public static void RequestLeaderboardData(LeagueType league)
    {
      GetLeaderboard(league);
      GetLeagueRewards(league);
      GetPreviousWinners(league);
      GetLeaderboardRatings();
    }

    /// <summary>
    /// Daily data for all three leagues, including previous winners and rewards, is dropped along
    /// with the current level id, and then a fresh daily level is requested.
    /// </summary>
    public static void RefreshLeaderboardDailyData()
    {
      ClearLeaderboardCache(LeagueType.Bronze, true, true);
      ClearLeaderboardCache(LeagueType.Silver, true, true);
      ClearLeaderboardCache(LeagueType.Gold, true, true);
      Cache.ClearCache(CurrentLevelIdKey);

      Debug.Log("Cleared all daily leaderboard cache data!");

      GetDailyLevel();
    }

    /// <summary>
    /// The leaderboard entry is always cleared; the flags decide whether previous winners and
    /// rewards go as well. Keys append the league's enum name, such as GetLeaderboardGold.
    /// </summary>
    public static void ClearLeaderboardCache(LeagueType league, bool includePreviousWinners, bool includeRewards)
    {
      Cache.ClearCache(GetLeaderboardKey + league);
      if (includePreviousWinners)
      {
        Cache.ClearCache(GetPreviousWinnersKey + league);
      }

      if (includeRewards)
      {
        Cache.ClearCache(GetLeagueRewardsKey + league);
      }
      Debug.Log("Cleared " + league + " leaderboard cache data!");
    }
    public static void GetPreviousWinners(LeagueType league)
    {
      var requestDesc = new GetPreviousWinnersRequestDescription()
      {
        LeagueType = league
      };

      Server.GetPreviousWinners(requestDesc,
        (GetPreviousWinnersRequest request, GetPreviousWinnersResponse response) =>
        {
        },
        (GetPreviousWinnersRequest request) =>
        {
        });
    }

    public static void GetLeagueRewards(LeagueType league)
    {
      var requestDesc = new GetLeagueRewardsRequestDescription()
      {
        LeagueType = league
      };

      Server.GetLeagueRewards(requestDesc,
        (GetLeagueRewardsRequest request, GetLeagueRewardsResponse response) =>
        {
        },
        (GetLeagueRewardsRequest request) =>
        {
        });
    }

    public static void TryCollectReward()
    {
      Server.CollectReward(
        (CollectRewardRequest request, CollectRewardResponse response) =>
        {
        },
        (CollectRewardRequest request) =>
        {
        });
    }

    public static void GetGhostData(int playerId)
    {
      var requestDesc = new GetGhostDataDescription()
      {
        Id = playerId,
      };

      Server.GetGhostData(requestDesc,
        (GetGhostDataRequest request, GetGhostDataResponse response) =>
        {
        },
        (GetGhostDataRequest request) =>
        {
        });
    }

    public static void GetMatchingOpponent()
    {
      Server.GetMatchingOpponent(
        (GetMatchingOpponentRequest request, GetMatchingOpponentResponse response) =>
        {
        },
        (GetMatchingOpponentRequest request) =>
        {
        });
    }

    public static void UploadMatchResult(MatchResultData result)
    {
      var description = new UploadMatchResultRequestDescription()
      {
        Result = result,
      };

      // Resetting before the request keeps an earlier match's rating change from being shown if
      // this upload fails.
      LastRatingChange = 0;
      Server.UploadMatchResult(description, 
        (UploadMatchResultRequest request, UploadMatchResultResponse response) =>
        {
          LastRatingChange = response.RatingChange;
          // Only that league's leaderboard is cleared, so its previous winners and rewards stay
          // cached.
          ClearLeaderboardCache(description.Result.League, false, false);
        }, 
        (UploadMatchResultRequest request) =>
        {
          LastRatingChange = 0;
        });
    }

    public static void PlacementMatchFinished()
    {
      // Expects the finished level's result to be a MultiplayerLevelResult; its user score becomes
      // the stored placement result.
      MultiplayerLevelResult result = CYVATRA.Level.LevelManager.CurrentLevelResult as MultiplayerLevelResult;
      PlacementMatchResult = result.UserResult.Score;
    }

    public static void SubmitPlacementMatches(int score)
    {
      var requestDescription = new UploadPlacementMatchResultsRequestDescription()
      {
        PlayerId = PlayerId,
        Score = score
      };

      LastRatingChange = 0;
      // On success the league is written both to prefs and to LocalPlayer, so LocalPlayer must
      // already be set by login.
      Server.UploadPlacementMatchResults(requestDescription, 
        (UploadPlacementMatchResultsRequest request, UploadPlacementMatchResultsResponse response) =>
        {
          PlayerLeague = response.League;
          LocalPlayer.League = response.League;
        }, 
        (UploadPlacementMatchResultsRequest request) =>
        {
          LastRatingChange = 0;
        });
    }

    public static void StartPlacementMatch()
    {
     // The opponent entry is cleared so the placement run does not reuse a previously chosen
     // opponent.
     OpponentEntry = null;

      GhostData ghost;
      Settings.PlacementMatchSettings placementMatch = Settings.PlacementMatch;
      // The ghost for a placement match comes from the placement settings, not from the server.
      ghost = MultiplayerUtilities.LoadGhostData(placementMatch.ghostData);

      MultiplayerUtilities.StartMultiplayerLevel(ghost, Settings.PlacementMatch.level);
    }

    public static bool PlacementMatchNeeded()
    {
      // A placement is needed only once a player is loaded and that player still has no league.
      return LocalPlayer != null && LocalPlayer.League == LeagueType.None;
    }
  }
}
