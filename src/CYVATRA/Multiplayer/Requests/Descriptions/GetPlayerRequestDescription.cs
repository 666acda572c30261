/*
 * Holds the player id that GetPlayerRequest sends as its id field.
 */
namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class GetPlayerRequestDescription
	{
		public int Id { get; set; }

		public GetPlayerRequestDescription() { }
	}
}
