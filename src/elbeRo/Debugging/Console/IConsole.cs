/*
 * A named debug console that draws itself in OnGUI and can be disposed.
 */
using System;

namespace elbeRo.Debugging.Console
{
	public interface IConsole : IDisposable
	{
		string Name { get; }

		void OnGUI();
	}
}
