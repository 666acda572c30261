namespace CYVATRA.LevelEditor
{
	/// <summary>
	/// The name clashes with CYVATRA.Level.LevelType. TopRated is the zero value.
	/// </summary>
	public enum LevelType
	{
		TopRated,
		Latest,
		User
	}
}
