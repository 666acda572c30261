/// <summary>
/// Event naming a ControlGlobals value, which is set back to SwipeLength when returned to the pool.
/// </summary>
public sealed class GlobalsChangedEvent : GameEvent
{
    public ControlGlobals Type { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Type = ControlGlobals.SwipeLength;
    }
}
