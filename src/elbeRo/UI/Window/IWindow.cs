/*
 * A UI window that wraps a Unity object, with a name, a pending flag, an interactable switch and
 * events raised when activation or deactivation completes.
 */
using System;

using UnityEngine;

namespace elbeRo.UI.Window
{
	public interface IWindow
	{
		event Action<IWindow> OnActivationCompleted;
		event Action<IWindow> OnDeactivationCompleted;

		UnityEngine.Object Object { get; }
		bool IsPending { get; }
		string Name { get; }

		void SetInteractable(bool interactable);
	}
}
