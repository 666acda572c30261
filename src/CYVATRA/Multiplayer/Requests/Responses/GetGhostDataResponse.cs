/*
 * Response holding a ghost record's id and its ghost data as a string.
 */
namespace CYVATRA.Multiplayer.Requests.Responses
{
	public sealed class GetGhostDataResponse : IResponse
	{
		public GetGhostDataResponse() { }

		public int Id { get; set; }
		public string GhostData { get; set; }
	}
}
