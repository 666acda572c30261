/// <summary>
/// What a cheat (CheatEvent) asks for.
/// </summary>
public enum CheatType
{
	ResetCostume,
	ResetPlayerPrefs
}
