/*
 * Pooled event naming which control global changed. When returned to the pool, the type resets to
 * SwipeLength.
 */
using System;


namespace CYVATRA.Events
{
    public sealed class GlobalsChangedEvent : GameEvent
    {
        public GlobalsChangedEvent()
        {
        }

        public ControlGlobals Type { get; set; }
        
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Type = ControlGlobals.SwipeLength;
        }
    }
}
