using System;

namespace elbeRo.Exceptions
{
	/// <summary>
	/// Thrown when something that may only be changed in the editor is changed while playing.
	/// </summary>
	public class EditorOnlyException : InvalidOperationException
	{
		public EditorOnlyException() : base("This may only be changed in the editor, outside play mode.")
		{
		}
	}
}
