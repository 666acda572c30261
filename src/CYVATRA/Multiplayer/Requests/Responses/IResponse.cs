namespace CYVATRA.Multiplayer.Requests.Responses
{
	/// <summary>
	/// Marks a class read from the multiplayer server's JSON answer.
	/// </summary>
	public interface IResponse
	{
	}
}
