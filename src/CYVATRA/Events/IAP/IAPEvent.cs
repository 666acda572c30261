/*
 * Base for purchase events that carry an IAPItemSettings; it is set to null before the base pool
 * reset.
 */
using CYVATRA.Platform.IAP;

namespace CYVATRA.Events.IAP
{
    public class IAPEvent : GameEvent
    {
        public IAPItemSettings Item { get; set; }

        public override void OnReturnedToPool()
        {
            Item = null;
            base.OnReturnedToPool();
        }
    }
}
