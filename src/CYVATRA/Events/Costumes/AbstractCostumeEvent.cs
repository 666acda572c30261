/*
 * Base for costume events that carry a CostumeItem; that reference is set to null before the base
 * pool reset runs.
 */
using CYVATRA.Game.Costumes;
using UnityEngine;

namespace CYVATRA.Events.Costumes
{
    public abstract class AbstractCostumeEvent : GameEvent
    {
        public CostumeItem Costume { get; set; }

        public override void OnReturnedToPool()
        {
            Costume = null;
            base.OnReturnedToPool();
        }
    }
}
