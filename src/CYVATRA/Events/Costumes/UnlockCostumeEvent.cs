/*
 * Costume event subtype adding no members; handlers tell it apart by type.
 */
namespace CYVATRA.Events.Costumes
{
    public sealed class UnlockCostumeEvent : AbstractCostumeEvent
    {
        public UnlockCostumeEvent()
        {
        }
    }
}
