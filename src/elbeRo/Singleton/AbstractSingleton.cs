namespace elbeRo.Singleton
{
	/// <summary>
	/// Plain (non-component) singleton: the instance is created on first access and lives as long
	/// as the program.
	/// </summary>
	public abstract class AbstractSingleton<T> : ISingleton where T : class, new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new T();
				}
				return instance;
			}
		}
	}
}
