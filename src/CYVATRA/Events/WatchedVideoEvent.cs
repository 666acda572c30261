/*
 * Pooled event carrying a coin amount, which is set to -1 when the event is returned to the pool.
 */
namespace CYVATRA.Events
{
    public sealed class WatchedVideoEvent : GameEvent
    {
        public WatchedVideoEvent()
        {
        }

        public int Coins { get; set; }
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Coins = -1;
        }
    }
}
