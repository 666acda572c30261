/*
 * Holds the player id and score that UploadPlacementMatchResultsRequest sends as id and Score.
 */
namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class UploadPlacementMatchResultsRequestDescription
	{
		public int PlayerId { get; set; }
		public int Score { get; set; }

		public UploadPlacementMatchResultsRequestDescription() { }
	}
}
