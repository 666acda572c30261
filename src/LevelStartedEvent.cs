/*
 * Event carrying a LevelCYVATRA in its settable Level property.
 */
using CYVATRA.Level;

public sealed class LevelStartedEvent : GameEvent
{
    public LevelCYVATRA Level { get; set; }
}
