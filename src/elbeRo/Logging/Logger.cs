namespace elbeRo.Logging
{
	/// <summary>
	/// The framework's logger; named by the code (as an alias) but logged through nowhere in this
	/// version, so it holds nothing.
	/// </summary>
	public static class Logger
	{
	}
}
