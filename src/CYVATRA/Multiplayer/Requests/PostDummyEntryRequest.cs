/*
 * Unsessioned POST that posts a leaderboard entry built from a name, a match result, a rating and
 * a pass token, all supplied to the constructor. It adds no login token header.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using Newtonsoft.Json;
using RequestFramework.Requests;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
    public sealed class PostDummyEntryRequest : AbstractHttpPostRequest
    {
        /// <summary>
        /// These four values are captured once in the constructor and are read only when the body
        /// is built.
        /// </summary>
        private string username;
        private MatchResultData resultData;
        private int userRating;
        private string passToken;

        public PostDummyEntryRequest(string name, MatchResultData result, int rating, string pass)
        {
            username = name;
            resultData = result;
            userRating = rating;
            passToken = pass;
        }

        protected override void GetRequestBody(IDictionary<string, object> body)
        {
            base.GetRequestBody(body);

            // The result is serialized to a JSON string first, so the outer body carries it as a
            // string value nested inside the JSON, not as an object.
            body.Add("Result", JsonConvert.SerializeObject(resultData));
            body.Add("Name", username);
            body.Add("Rating", userRating);
            // The pass token is sent in the body under Pass-Token, not as a request header.
            body.Add("Pass-Token", passToken);
        }

        public override string UrlPostfix => "/api/Leaderboard/PostDummyEntry";
    }
}
