/*
 * Event carrying an Id and an Activate flag; the pool-return reset sets them to 0 and false.
 */
using CYVATRA.Events;

public sealed class ActivateCostumeEvent : GameEvent
{
    public int Id { get; set; }

    public bool Activate { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Activate = false;
        Id = 0;
    }
}
