/*
 * Purchase event with a Restored flag, which is set back to false before the base pool reset runs.
 */
namespace CYVATRA.Events.IAP
{
    public sealed class PurchaseSucceededEvent : IAPEvent
    {
        public bool Restored { get; set; }

        public override void OnReturnedToPool()
        {
            Restored = false;
            base.OnReturnedToPool();
        }
    }
}
