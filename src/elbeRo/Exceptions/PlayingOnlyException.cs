using System;

namespace elbeRo.Exceptions
{
	/// <summary>
	/// Thrown when a value that only exists while playing is used outside play mode.
	/// </summary>
	public class PlayingOnlyException : InvalidOperationException
	{
		public PlayingOnlyException() : base("This is only available while playing.")
		{
		}
	}
}
