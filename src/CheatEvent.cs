/*
 * Event carrying a CheatType, which is set back to ResetCostume when returned to the pool.
 */
using CYVATRA.Events;

public sealed class CheatEvent : GameEvent
{
    public CheatType Type { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Type = CheatType.ResetCostume;
    }
}
