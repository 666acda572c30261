/*
 * Pooled game event carrying an audience event type, which resets to Initialized when the event
 * returns to the pool.
 */
using System;

namespace CYVATRA.Events
{
    public sealed class AudienceEvent : GameEvent
    {
        public AudienceEvent()
        {
        }

        public AudienceEventType Type { get; set; }
        
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Type = AudienceEventType.Initialized;
        }
    }
}
