/*
 * World event adding no members beyond the generic world base.
 */
using CYVATRA.World;

namespace CYVATRA.Events.World
{
    public sealed class WorldBoughtEvent<TWorld> : AbstractWorldEvent<TWorld> where TWorld : IWorld
    {
        public WorldBoughtEvent()
        {
        }
    }
}
