/*
 * A pooled event that carries a typed response and a success flag. Both are cleared on return to
 * the pool, so a reused instance starts out empty.
 */
using CYVATRA.Multiplayer.Requests.Responses;
using RequestFramework.Events;

namespace CYVATRA.Multiplayer.Requests.Events
{
	public sealed class RequestResponseEvent<T> : AbstractRequestEvent
		where T : class, IResponse
	{
		public T Response { get; set; }
		public bool Success { get; set; }

		public override void OnReturnedToPool()
		{
			base.OnReturnedToPool();

			Response = null;
			Success = false;
		}
	}
}
