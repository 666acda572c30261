/*
 * Response to player creation, holding the new player's id and name.
 */
namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class CreatePlayerResponse : IResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }

		public CreatePlayerResponse() { }
	}
}
