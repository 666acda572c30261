/*
 * Pooled event carrying a trickset reference, which is cleared after the base reset when the event
 * is returned to the pool.
 */
using CYVATRA.Show.Tricks;

namespace CYVATRA.Events.Tricks
{
    public class AbstractTricksetEvent : GameEvent
    {
        public AbstractTricksetEvent()
        {
        }

        public AbstractTrickset Trickset { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Trickset = null;
        }
    }
}
