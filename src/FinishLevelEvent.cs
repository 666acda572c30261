/// <summary>
/// Event carrying an Audience count, which is set back to 0 when returned to the pool.
/// </summary>
public sealed class FinishLevelEvent : GameEvent
{
    public int Audience { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        this.Audience = 0;
    }
}
