/// <summary>
/// Event carrying an AudienceEventType, which is set back to Initialized when returned to the pool.
/// </summary>
public sealed class AudienceEvent : GameEvent
{
    public AudienceEventType Type { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Type = AudienceEventType.Initialized;
    }
}
