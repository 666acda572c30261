/*
 * Base for power-up events that carry a PowerUpBase, which is set to null before the base pool
 * reset runs.
 */
using CYVATRA.PowerUp;

namespace CYVATRA.Events
{
    public abstract class PowerUpEvent : GameEvent
    {
        public PowerUpBase PowerUp { get; set; }

        public override void OnReturnedToPool()
        {
            PowerUp = null;
            base.OnReturnedToPool();
        }
    }
}
