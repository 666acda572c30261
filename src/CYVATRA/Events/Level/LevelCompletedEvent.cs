/*
 * Level event with a success flag, reset to false after the base fields when the event returns to
 * the pool.
 */
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public sealed class LevelCompletedEvent<T> : AbstractLevelEvent<T> where T : ILevel
    {
        public LevelCompletedEvent()
        {
        }

        public bool Succeeded { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            Succeeded = false;
        }
    }
}
