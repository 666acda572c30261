/*
 * Costume event that adds no data to the Costume reference it inherits.
 */
namespace CYVATRA.Events.Costumes
{
    public sealed class SoldCostumeEvent : AbstractCostumeEvent
    {
    }
}
