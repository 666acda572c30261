/*
 * Pooled game event without data; raising it is the whole message.
 */
namespace CYVATRA.Events
{
    public sealed class FlipIndicatorAwakeEvent : GameEvent
    {
        public FlipIndicatorAwakeEvent()
        {
        }
    }
}
