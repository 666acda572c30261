/*
 * Base for the events shown here: an IEvent that is also poolable, with an empty reset hook that
 * subclasses extend.
 */
using elbeRo.EventSystems.Events;
using elbeRo.Pooling;
using UnityEngine;

namespace CYVATRA.Events
{
    public class GameEvent : IEvent, IPoolObject
    {
        public GameEvent()
        {
        }

        public virtual void OnReturnedToPool()
        {
        }
    }
}
