/*
 * Level event carrying an audience count. When the event is pooled, the count resets to 0 after
 * the base level fields.
 */
using CYVATRA.Events.Level;
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public sealed class FinishLevelEvent<T> : AbstractLevelEvent<T> where T : ILevel
    {
        public FinishLevelEvent()
        {
        }

        public int Audience { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Audience = 0;
        }
    }
}
