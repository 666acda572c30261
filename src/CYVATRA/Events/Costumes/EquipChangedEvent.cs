/*
 * Sent by CostumeEquip.SetEquippedItem with the category whose saved item changed.
 */
using CYVATRA.Game.Costumes;

namespace CYVATRA.Events.Costumes
{
    public class EquipChangedEvent : GameEvent
    {
        public EquipCategory Category { get; set; }
    }
}
