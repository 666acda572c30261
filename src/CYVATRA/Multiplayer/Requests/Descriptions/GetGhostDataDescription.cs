/*
 * Holds the id that GetGhostDataRequest sends as its lowercase id field.
 */
namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetGhostDataDescription
	{
		public int Id { get; set; }

		public GetGhostDataDescription() { }
	}
}
