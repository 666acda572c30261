/// <summary>
/// Event carrying an integer Id in a settable property.
/// </summary>
public sealed class WorldBoughtEvent : GameEvent
{
    public int Id { get; set; }
}
