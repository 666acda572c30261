/*
 * Wraps each server call in a typed request and sends it through one generic Send. Send either
 * answers from the Cache or sends through RequestManager and reads the JSON reply into the
 * matching response class. Each public method fixes three things: the request, the cache key (null
 * means the answer is never stored) and whether a valid cached entry may answer instead of the
 * network. Every result, cached, fresh or failed, goes through Finish, which calls the caller's
 * callback and then raises a RequestResponseEvent of that response type.
 */
using System;
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests;
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.Multiplayer.Requests.Responses;
using elbeRo.EventSystems;
using Newtonsoft.Json;
using RequestFramework.Requests;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
	/// <summary>
	/// The client of the game's multiplayer server: sends each request, reads the JSON answer into
	/// its response class, keeps cacheable answers in the Cache (and answers from there while they
	/// are valid), tells the listeners with a RequestResponseEvent and calls the caller back.
	/// </summary>
	public class MyDolphinShowServer
	{
		/// <summary>
		/// Both keys are used with readCache false, by LoginPlayer and GetDayIdentifier, so Send
		/// writes answers under them but never reads them back.
		/// </summary>
		public const string LoginTokenKey = "LoginToken";
		public const string DayIdentifierKey = "DayIdentifier";

		public string Url { get; private set; }

		public MyDolphinShowServer(string url)
		{
			Url = url;
		}

		public void ValidateClientVersion(Action<ValidateClientVersionRequest, ValidateClientVersionResponse> onSucceeded, Action<ValidateClientVersionRequest> onFailed)
		{
			Send(new ValidateClientVersionRequest(), "ValidateClientVersion", false, onSucceeded, onFailed);
		}

		public void CreatePlayer(CreatePlayerRequestDescription description, Action<CreatePlayerRequest, CreatePlayerResponse> onSucceeded, Action<CreatePlayerRequest> onFailed)
		{
			// A null cache key means the answer is never stored, even when its type is an
			// ICachedResponse; CollectReward, GetGhostData, GetMatchingOpponent and both uploads
			// pass null too.
			Send(new CreatePlayerRequest(description), null, false, onSucceeded, onFailed);
		}

		/// <summary>Always asks the server (the player may have changed); the answer holds the login token.</summary>
		public void LoginPlayer(LoginPlayerRequestDescription description, Action<LoginPlayerRequest, LoginPlayerResponse> onSucceeded, Action<LoginPlayerRequest> onFailed)
		{
			Send(new LoginPlayerRequest(description), LoginTokenKey, false, onSucceeded, onFailed);
		}

		public void GetPlayer(GetPlayerRequestDescription description, Action<GetPlayerRequest, GetPlayerResponse> onSucceeded, Action<GetPlayerRequest> onFailed)
		{
			// The key includes the id, so each player has its own entry; for example, GetPlayer
			// with Id 42 reads and writes "GetPlayer42".
			Send(new GetPlayerRequest(description), "GetPlayer" + description.Id, true, onSucceeded, onFailed);
		}

		/// <summary>Always asks the server, so a new day is noticed against the cached one.</summary>
		public void GetDayIdentifier(Action<GetDayIdentifierRequest, GetDayIdentifierResponse> onSucceeded, Action<GetDayIdentifierRequest> onFailed)
		{
			Send(new GetDayIdentifierRequest(), DayIdentifierKey, false, onSucceeded, onFailed);
		}

		public void GetDailyLevel(Action<GetDailyLevelRequest, GetLevelRequestResponse> onSucceeded, Action<GetDailyLevelRequest> onFailed)
		{
			// One fixed key, so every caller shares the cached daily level until the entry stops
			// being Valid.
			Send(new GetDailyLevelRequest(), "GetLevel", true, onSucceeded, onFailed);
		}

		public void GetLeaderboard(GetLeaderboardRequestDescription description, Action<GetLeaderboardRequest, GetLeaderboardResponse> onSucceeded, Action<GetLeaderboardRequest> onFailed)
		{
			// Keyed by league type, so each league's answer is cached separately;
			// GetPreviousWinners and GetLeagueRewards follow the same pattern.
			Send(new GetLeaderboardRequest(description), "GetLeaderboard" + description.LeagueType, true, onSucceeded, onFailed);
		}

		public void GetLeaderboardEntry(GetLeaderboardEntryRequestDescription description, Action<GetLeaderboardEntryRequest, GetLeaderboardEntryResponse> onSucceeded, Action<GetLeaderboardEntryRequest> onFailed)
		{
			Send(new GetLeaderboardEntryRequest(description), "GetLeaderboardEntry" + description.PlayerId, true, onSucceeded, onFailed);
		}

		public void GetLeaderboardRatings(Action<GetLeagueRatingsRequest, GetLeagueRatingsResponse> onSucceeded, Action<GetLeagueRatingsRequest> onFailed)
		{
			Send(new GetLeagueRatingsRequest(), "GetLeaderboardRatings", true, onSucceeded, onFailed);
		}

		public void GetPreviousWinners(GetPreviousWinnersRequestDescription description, Action<GetPreviousWinnersRequest, GetPreviousWinnersResponse> onSucceeded, Action<GetPreviousWinnersRequest> onFailed)
		{
			Send(new GetPreviousWinnersRequest(description), "GetPreviousWinners" + description.LeagueType, true, onSucceeded, onFailed);
		}

		public void GetLeagueRewards(GetLeagueRewardsRequestDescription description, Action<GetLeagueRewardsRequest, GetLeagueRewardsResponse> onSucceeded, Action<GetLeagueRewardsRequest> onFailed)
		{
			Send(new GetLeagueRewardsRequest(description), "GetLeagueRewards" + description.LeagueType, true, onSucceeded, onFailed);
		}

		public void CollectReward(Action<CollectRewardRequest, CollectRewardResponse> onSucceeded, Action<CollectRewardRequest> onFailed)
		{
			Send(new CollectRewardRequest(), null, false, onSucceeded, onFailed);
		}

		public void GetGhostData(GetGhostDataDescription description, Action<GetGhostDataRequest, GetGhostDataResponse> onSucceeded, Action<GetGhostDataRequest> onFailed)
		{
			Send(new GetGhostDataRequest(description), null, false, onSucceeded, onFailed);
		}

		public void GetMatchingOpponent(Action<GetMatchingOpponentRequest, GetMatchingOpponentResponse> onSucceeded, Action<GetMatchingOpponentRequest> onFailed)
		{
			Send(new GetMatchingOpponentRequest(), null, false, onSucceeded, onFailed);
		}

		public void UploadMatchResult(UploadMatchResultRequestDescription description, Action<UploadMatchResultRequest, UploadMatchResultResponse> onSucceeded, Action<UploadMatchResultRequest> onFailed)
		{
			Send(new UploadMatchResultRequest(description), null, false, onSucceeded, onFailed);
		}

		public void UploadPlacementMatchResults(UploadPlacementMatchResultsRequestDescription description, Action<UploadPlacementMatchResultsRequest, UploadPlacementMatchResultsResponse> onSucceeded, Action<UploadPlacementMatchResultsRequest> onFailed)
		{
			Send(new UploadPlacementMatchResultsRequest(description), null, false, onSucceeded, onFailed);
		}

		/// <summary>
		/// Answers from the cache when readCache is set and the entry under cacheKey is still valid;
		/// otherwise sends the request. A cacheable answer is stored under cacheKey for its
		/// CacheExpiration.
		/// </summary>
		private void Send<TRequest, TResponse>(TRequest request, string cacheKey, bool readCache, Action<TRequest, TResponse> onSucceeded, Action<TRequest> onFailed)
			where TRequest : AbstractHttpRequest
			where TResponse : class, IResponse
		{
			TResponse cached;
			// Only a Valid cache state short-circuits; any other state falls through to a network
			// request. On the cached path the unsent request goes to Finish, and nothing is stored
			// again.
			if (readCache && Cache.TryGetObject<TResponse>(cacheKey, out cached) == CacheState.Valid)
			{
				Finish(request, cached, onSucceeded, onFailed);
				return;
			}

			RequestManager.SendRequest(request, (TRequest finished) =>
			{
				TResponse response = null;
				// A transport error or a missing response leaves response null, which Finish turns
				// into the failure path.
				if (!finished.HasError && finished.Response != null)
				{
					try
					{
						response = JsonConvert.DeserializeObject<TResponse>(finished.Response.Text);
					}
					catch (JsonException e)
					{
						// A reply that is not valid JSON for TResponse is logged and handled like
						// a failed request, because response stays null.
						Debug.LogError(typeof(TRequest).Name + " answer could not be read: " + e.Message);
					}
				}

				var cachedResponse = response as ICachedResponse;
				// Stored only when the response type implements ICachedResponse and the call gave
				// a key; a failed request is never cached, since the as cast of null yields null.
				if (cachedResponse != null && cacheKey != null)
				{
					Cache.SetObject(cacheKey, response, cachedResponse.CacheExpiration);
				}
				Finish(finished, response, onSucceeded, onFailed);
			});
		}

		private static void Finish<TRequest, TResponse>(TRequest request, TResponse response, Action<TRequest, TResponse> onSucceeded, Action<TRequest> onFailed)
			where TResponse : class, IResponse
		{
			// The caller's callback first (the manager keeps what it needs, e.g. the rating change),
			// then the listeners, which read it.
			if (response != null)
			{
				// Either callback may be null; the event below is raised regardless.
				if (onSucceeded != null) onSucceeded(request, response);
			}
			else if (onFailed != null)
			{
				onFailed(request);
			}

			// Raised on both outcomes: on failure Success is false and Response is null, so
			// listeners have to check Success before reading Response.
			EventSystem.Instance.SendEvent<RequestResponseEvent<TResponse>>(e =>
			{
				e.Response = response;
				e.Success = response != null;
			});
		}
	}
}
