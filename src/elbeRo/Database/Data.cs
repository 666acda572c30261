namespace elbeRo.Database
{
	/// <summary>
	/// Access to the asset databases (see RuntimeDatabaseManager).
	/// </summary>
	public static class Data
	{
		public static bool TryGetDatabase<T>(out T database) where T : class
		{
			return RuntimeDatabaseManager.TryGetDatabase(out database);
		}
	}
}
