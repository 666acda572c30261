namespace elbeRo.Debugging.Console
{
	/// <summary>
	/// A tab of the developer console: a name and the IMGUI it draws.
	/// </summary>
	public abstract class AbstractConsole : IConsole
	{
		public abstract string Name { get; }

		public abstract void OnGUI();

		public virtual void Dispose()
		{
		}
	}
}
