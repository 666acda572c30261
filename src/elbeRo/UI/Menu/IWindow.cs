/*
 * Window contract with activation and deactivation completion events, a Unity object and an
 * IsPending flag.
 */
using System;
using UnityEngine;

namespace elbeRo.UI.Menu
{
	public interface IWindow
	{
		event Action<IWindow> OnActivationCompleted;
		event Action<IWindow> OnDeactivationCompleted;

		UnityEngine.Object Object { get; }

		bool IsPending { get; }
	}
}
