/// <summary>
/// Event type that declares no members beyond those of GameEvent.
/// </summary>
public sealed class CoinDoublerBoughtEvent : GameEvent
{
}
