/*
 * Purchase event that adds no data to the Item reference it inherits.
 */
namespace CYVATRA.Events.IAP
{
    public sealed class PurchaseCanceledEvent : IAPEvent
    {
    }
}
