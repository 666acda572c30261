using elbeRo.Pooling;
using UnityEngine;

namespace elbeRo.EventSystems.Events
{
	/// <summary>
	/// Sent when the internet reachability changes.
	/// </summary>
	public class NetworkReachabilityEvent : IEvent, IPoolObject
	{
		public NetworkReachability Reachability { get; set; }

		public void OnReturnedToPool()
		{
			Reachability = NetworkReachability.NotReachable;
		}
	}
}
