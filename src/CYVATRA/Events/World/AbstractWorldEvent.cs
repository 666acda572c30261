/*
 * Generic base for pooled world events over an IWorld type. The world reference resets to its
 * default when the event is pooled.
 */
using CYVATRA.World;

namespace CYVATRA.Events.World
{
    public abstract class AbstractWorldEvent<TWorld> : GameEvent where TWorld : IWorld
    {
        protected AbstractWorldEvent()
        {
        }

        public TWorld World { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            World = default(TWorld);
        }
    }
}
