/// <summary>
/// Event carrying a Trickset, which is set to null when returned to the pool.
/// </summary>
public sealed class TrickStartedEvent : GameEvent
{
    public Trickset Trickset { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Trickset = null;
    }
}
