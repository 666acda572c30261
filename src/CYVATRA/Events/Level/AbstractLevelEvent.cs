/*
 * Generic base for pooled level events. The reset clears Level and sets UpdateGrid to true, while
 * a newly constructed event starts with UpdateGrid false.
 */
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public abstract class AbstractLevelEvent<T> : GameEvent where T : ILevel
    {
        protected AbstractLevelEvent()
        {
        }

        public T Level { get; set; }
        public bool UpdateGrid { get; set; }
        
        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            Level = default(T);
            UpdateGrid = true;
        }
    }
}
