using CYVATRA.Level;

/// <summary>
/// Level event typed to LevelCYVATRA.
/// </summary>
public sealed class SetLevelEvent : LevelEvent<LevelCYVATRA>
{
}
