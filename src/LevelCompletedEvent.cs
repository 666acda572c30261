/*
 * Event carrying a LevelCYVATRA and a Succeeded flag; the pool reset sets them to null and false.
 */
using CYVATRA.Level;

public sealed class LevelCompletedEvent : GameEvent
{
    public LevelCYVATRA Level { get; set; }

    public bool Succeeded { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Level = null;
        Succeeded = false;
    }
}
