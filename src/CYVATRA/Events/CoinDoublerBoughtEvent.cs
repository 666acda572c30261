/*
 * Pooled game event with no data; the type alone is the message.
 */
namespace CYVATRA.Events
{
    public sealed class CoinDoublerBoughtEvent : GameEvent
    {
        public CoinDoublerBoughtEvent()
        {
        }
    }
}
