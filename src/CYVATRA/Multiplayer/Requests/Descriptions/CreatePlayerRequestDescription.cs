/*
 * Holds the player name that CreatePlayerRequest sends as its Name field.
 */
namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class CreatePlayerRequestDescription
	{
		public string Name { get; set; }
		public CreatePlayerRequestDescription() { }
	}
}
