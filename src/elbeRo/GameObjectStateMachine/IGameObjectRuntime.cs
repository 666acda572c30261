/*
 * A state machine runtime that also exposes a Unity GameObject.
 */
using UnityEngine;

namespace elbeRo.GameObjectStateMachine
{
	public interface IGameObjectRuntime : StateMachine.IStateMachineRuntime
	{
		GameObject GameObject { get; }
	}
}
