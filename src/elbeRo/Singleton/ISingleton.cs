namespace elbeRo.Singleton
{
	/// <summary>
	/// Marks a class that has one shared instance reached through a static Instance.
	/// </summary>
	public interface ISingleton
	{
	}
}
