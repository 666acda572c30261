/*
 * Sessioned POST that uploads a player's placement score. The player id and the score are taken
 * from the description when the request is sent.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class UploadPlacementMatchResultsRequest : AbstractSessionedHttpPostRequest
	{
		public UploadPlacementMatchResultsRequestDescription Description { get; private set; }

		public UploadPlacementMatchResultsRequest(UploadPlacementMatchResultsRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// The player id goes under lowercase id, while the score uses Pascal-case Score.
			body.Add("id", Description.PlayerId);
			body.Add("Score", Description.Score);
		}

		public override string UrlPostfix => "/api/Leaderboard/UploadPlacementMatchResults";
	}
}
