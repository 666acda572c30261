/*
 * Holds the player id that LoginPlayerRequest sends as its id field.
 */
namespace CYVATRA.Multiplayer.Requests.Descriptions
{
	public class LoginPlayerRequestDescription
	{
		public int Id { get; set; }

		public LoginPlayerRequestDescription() { }
	}
}
