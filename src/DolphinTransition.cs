using System;

/// <summary>
/// A menu change (from previous to to) and the event it sends to the dolphin's FSMs.
/// </summary>
[Serializable]
public class DolphinTransition
{
	public string previous;
	public string to;
	public string eventName;
}
