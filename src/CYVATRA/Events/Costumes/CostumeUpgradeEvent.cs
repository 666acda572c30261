/*
 * Costume event that adds a Skill to the Costume reference it inherits.
 */
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Events.Costumes
{
    public sealed class CostumeUpgradeEvent : AbstractCostumeEvent
    {
        public Skill Skill { get; set; }
    }
}
