/*
 * Base for pooled IAP events carrying the item settings. The item is cleared before the base reset
 * runs.
 */
using CYVATRA.Platform.IAP;

namespace CYVATRA.Events.IAP
{
    public abstract class AbstractIAPEvent : GameEvent
    {
        protected AbstractIAPEvent()
        {
        }
            
        public IAPItemSettings Item { get; set; }

        public override void OnReturnedToPool()
        {
            Item = null;
            base.OnReturnedToPool();
        }
    }
}
