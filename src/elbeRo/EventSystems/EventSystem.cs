using System;
using System.Collections.Generic;
using elbeRo.EventSystems.Events;
using elbeRo.Pooling;
using elbeRo.Singleton;

namespace elbeRo.EventSystems
{
	/// <summary>
	/// The game's event bus: listeners register per event type and get every event of exactly
	/// that type. Events are taken from and given back to the ObjectPoolManager, so a listener must
	/// not keep the event it is handed.
	/// </summary>
	public class EventSystem : AbstractSingleton<EventSystem>
	{
		public delegate void EventDelegate<T>(T @event) where T : class, IEvent;

		/// <summary>
		/// A registered listener and the call that hands it an event of its type.
		/// </summary>
		private struct Listener
		{
			public Delegate handler;
			public Action<IEvent> call;
		}

		private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

		public void AddListener<T>(EventDelegate<T> listener) where T : class, IEvent
		{
			List<Listener> list;
			if(!listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Listener>();
				listeners.Add(typeof(T), list);
			}
			if(list.FindIndex(l => l.handler.Equals(listener)) < 0)
			{
				list.Add(new Listener { handler = listener, call = e => listener((T)e) });
			}
		}

		public void RemoveListener<T>(EventDelegate<T> listener) where T : class, IEvent
		{
			List<Listener> list;
			if(listeners.TryGetValue(typeof(T), out list))
			{
				list.RemoveAll(l => l.handler.Equals(listener));
			}
		}

		/// <summary>
		/// Takes an event of type T from the pool, lets init fill it, and sends it.
		/// </summary>
		public void SendEvent<T>(Action<T> init = null) where T : class, IEvent, new()
		{
			SendEvent(ObjectPoolManager.CreateObject<T>(init));
		}

		/// <summary>
		/// Sends an event (normally one made by ObjectPoolManager.CreateObject) to the listeners of
		/// its type, then returns it to the pool.
		/// </summary>
		public void SendEvent(IEvent @event)
		{
			List<Listener> list;
			if(@event != null && listeners.TryGetValue(@event.GetType(), out list))
			{
				// A copy, so listeners may add or remove listeners while being called.
				foreach(Listener listener in list.ToArray())
				{
					// Listeners of destroyed components are dropped instead of called.
					UnityEngine.Object target = listener.handler.Target as UnityEngine.Object;
					if(listener.handler.Target is UnityEngine.Object && !target)
					{
						list.Remove(listener);
						continue;
					}
					listener.call(@event);
				}
			}
			ObjectPoolManager.ReturnObject(@event);
		}
	}
}
