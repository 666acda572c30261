/// <summary>
/// Event carrying a Coins amount, which is set to -1 when returned to the pool.
/// </summary>
public sealed class WatchedVideoEvent : GameEvent
{
    public int Coins { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Coins = -1;
    }
}
