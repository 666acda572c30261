using elbeRo.EventSystems.Events;
using elbeRo.Pooling;

namespace RequestFramework.Events
{
	/// <summary>
	/// Base of the pooled events sent when a request has finished.
	/// </summary>
	public abstract class AbstractRequestEvent : IEvent, IPoolObject
	{
		public virtual void OnReturnedToPool()
		{
		}
	}
}
