/*
 * Response to a match upload, holding the rating change and the player's updated entry.
 */
using CYVATRA.Multiplayer.ViewModels;

namespace CYVATRA.Multiplayer.Requests.Responses
{
	public class UploadMatchResultResponse : IResponse
	{
		public UploadMatchResultResponse() { }

		public int RatingChange { get; set; }
        public LeaderboardEntryViewModel PlayerEntry { get; set; }
	}
}
