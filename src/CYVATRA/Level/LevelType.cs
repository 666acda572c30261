namespace CYVATRA.Level
{
	/// <summary>
	/// The name clashes with CYVATRA.LevelEditor.LevelType, so files importing both namespaces must
	/// qualify it.
	/// </summary>
	public enum LevelType
	{
		RegularShow,
		EventShow
	}
}
