/*
 * Pause and Continue each return a bool, and IsPaused reports the current paused state.
 */
namespace elbeRo.General
{
	public interface IPausable
	{
		bool IsPaused { get; }

		bool Pause();
		bool Continue();
	}
}
