/*
 * World event with a pending flag. Its reset clears the world and sets IsPending back to false, on
 * top of the base reset.
 */
using CYVATRA.World;

namespace CYVATRA.Events.World
{
    public sealed class UnlockWorldEvent<TWorld> : AbstractWorldEvent<TWorld> where TWorld : IWorld
    {
        public UnlockWorldEvent()
        {
        }

        public bool IsPending { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            World = default(TWorld);
            IsPending = false;
        }
    }
}
