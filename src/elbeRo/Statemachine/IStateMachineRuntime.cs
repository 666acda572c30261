using System;
using System.Collections.Generic;

using elbeRo.Graphs;
using elbeRo.StateMachine.Parameters;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// Drives a controller's states; the event arguments are the runtime and two states.
	/// </summary>
	public interface IStateMachineRuntime : IDisposable
	{
		event Action <IStateMachineRuntime, IState, IState> OnStateEnter;
		event Action <IStateMachineRuntime, IState, IState> OnStateExit;

		IState						State						{ get; }
		IStateMachineController		Controller					{ get; }
		bool						IsRunning					{ get; }
		bool						IsPaused					{ get; }

		/// <summary>
		/// Reports the active node, its normalized time, its length and whether it loops.
		/// </summary>
		StateRuntimeInfo			GetCurrentStateRuntimeInfo();
		TransitionRuntimeInfo		GetCurrentTransitionRuntimeInfo();

		/// <summary>
		/// When initialState is null, the runtime picks its own starting state.
		/// </summary>
		void	Start(IState initialState = null);
		/// <summary>
		/// Enters a state by its name.
		/// </summary>
		void	Play(string stateName);
		void	Update();
		void	FixedUpdate();
		void	LateUpdate();
		void	OnAnimatorIK(int layer);
		void	Pause();
		void	Stop();
		void	Continue();

		/// <summary>
		/// Applies override values on top of the controller's parameters.
		/// </summary>
		void	ApplyParameterOverrides(IList<ParameterOverride> parameterOverrides);

		/// <summary>
		/// This function can be used to change the current state of the state machines.
		/// This has an affect only for automatic fixed or late updates, if implemented in your custom runtime.
		/// In other words, using this function by itself doesn't interfere with the control flow. This is basically
		/// like using "stateMachineRuntime.State.GoTo", but is more explicit.
		/// </summary>
		/// <param name="state">New state.</param>
		void	SetState(IState state);
	}

	/// <summary>
	/// normalizedTime is relative to length; for example, 0.5 with a length of 2 means 1 second in.
	/// </summary>
	public struct StateRuntimeInfo
	{
		public INode node;
		public float normalizedTime;
		public float length;
		public bool loop;
	}
}
