using System;
using System.Collections.Generic;

using UnityEngine;

using elbeRo.StateMachine.Parameters;

using INode = elbeRo.Graphs.INode;
using GraphTransition = elbeRo.Graphs.ITransition;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// Runs an instance of a controller: enters the start state through the entry transitions,
	/// passes updates on to the current state, and each update takes the first transition that
	/// passes (any-state transitions first, then the current state's own). Entering a nested
	/// machine goes on through its entry; an exit transition leaves the machine through the
	/// transitions from its node in the parent (the root machine starts over at its entry).
	/// </summary>
	public class StateMachineRuntime : IStateMachineRuntime
	{
		public event Action<IStateMachineRuntime, IState, IState> OnStateEnter;
		public event Action<IStateMachineRuntime, IState, IState> OnStateExit;

		private readonly IStateMachineController controller;
		private readonly List<GraphTransition> watchedTransitions = new List<GraphTransition>();
		private readonly List<GraphTransition> candidates = new List<GraphTransition>();
		private IState state;
		private ITransition lastTransition;
		private float stateTime;

		/// <summary>
		/// The runtime works on an instance of the controller, whose Runtime is this.
		/// </summary>
		public StateMachineRuntime(IStateMachineController controller)
		{
			this.controller = (IStateMachineController)controller.Instantiate();
			this.controller.Runtime = this;
		}

		public IState State { get { return state; } }
		public IStateMachineController Controller { get { return controller; } }
		public IStateMachine StateMachine { get { return controller.StateMachine; } }
		public bool IsRunning { get; private set; }
		public bool IsPaused { get; private set; }

		public static implicit operator bool(StateMachineRuntime runtime)
		{
			return runtime != null;
		}

		/// <summary>
		/// The first transition of the list that is not muted and passes; when any is solo, only
		/// solo transitions count.
		/// </summary>
		internal static ITransition SelectTransition(IEnumerable<GraphTransition> transitions)
		{
			bool solo = false;
			foreach (var transition in transitions)
			{
				solo |= transition != null && transition.Solo && !transition.Mute;
			}
			foreach (var transition in transitions)
			{
				if (transition != null && !transition.Mute && (!solo || transition.Solo) && transition.Validate())
				{
					return transition as ITransition;
				}
			}
			return null;
		}

		public StateRuntimeInfo GetCurrentStateRuntimeInfo()
		{
			// States have no length of their own: the time is the seconds spent in the state.
			return new StateRuntimeInfo { node = state, normalizedTime = stateTime, length = 1f, loop = false };
		}

		public TransitionRuntimeInfo GetCurrentTransitionRuntimeInfo()
		{
			return new TransitionRuntimeInfo { transition = lastTransition, normalizedTime = 1f, duration = 0f };
		}

		public void Start(IState initialState = null)
		{
			IsRunning = true;
			IsPaused = false;
			SetState(initialState ?? Enter(StateMachine as INode));
		}

		public void Play(string stateName)
		{
			IsRunning = true;
			SetState(StateMachine.FindStateByName(stateName));
		}

		public void Update()
		{
			if (!IsRunning || IsPaused || state == null)
			{
				return;
			}

			var current = state;
			stateTime += Time.deltaTime;
			current.OnUpdate();
			foreach (ITransition transition in watchedTransitions.ToArray())
			{
				transition.OnStateUpdated();
			}

			// An action may have changed the state or stopped the machine during the update.
			if (state != current || !IsRunning)
			{
				return;
			}

			candidates.Clear();
			foreach (var transition in StateMachine.AnyStateTransitionsRecursive)
			{
				if (transition.Destination != current) candidates.Add(transition);
			}
			var taken = SelectTransition(candidates);
			if (taken == null)
			{
				candidates.Clear();
				current.ParentStateMachine.GetTransitionsFromNode(candidates, current);
				taken = SelectTransition(candidates);
			}

			if (taken != null)
			{
				var next = taken.IsExit ? Exit(current.ParentStateMachine) : Enter(taken.Destination);
				if (next == null)
				{
					Debug.LogWarning("Transition " + taken.UniqueName + " leads to no state; the state machine rests.");
				}
				Transitioned(taken);
				SetState(next);
			}
		}

		public void FixedUpdate()
		{
			if (IsRunning && !IsPaused && state != null) state.OnFixedUpdate();
		}

		public void LateUpdate()
		{
			if (IsRunning && !IsPaused && state != null) state.OnLateUpdate();
		}

		public void OnAnimatorIK(int layer)
		{
			if (IsRunning && !IsPaused && state != null) state.OnAnimatorIK(layer);
		}

		public void Pause()
		{
			IsPaused = true;
		}

		public void Continue()
		{
			IsPaused = false;
		}

		/// <summary>
		/// Leaves the current state, so its actions get their exit.
		/// </summary>
		public void Stop()
		{
			if (IsRunning)
			{
				SetState(null);
				IsRunning = false;
			}
		}

		public void Dispose()
		{
			Stop();
			if (controller.Runtime == this)
			{
				controller.Runtime = null;
			}
		}

		public void ApplyParameterOverrides(IList<ParameterOverride> parameterOverrides)
		{
			foreach (var parameterOverride in parameterOverrides)
			{
				var parameter = parameterOverride.Enabled ? controller.GetParameter(parameterOverride.ParameterName) : null;
				if (parameter == null) continue;

				switch (parameter.Type)
				{
					case ParameterType.Bool:
					case ParameterType.Trigger: parameter.BoolValue = parameterOverride.BoolValue; break;
					case ParameterType.Int: parameter.IntValue = parameterOverride.IntValue; break;
					case ParameterType.Float: parameter.FloatValue = parameterOverride.FloatValue; break;
					case ParameterType.String: parameter.StringValue = parameterOverride.StringValue; break;
					case ParameterType.Vector2: parameter.Vector2Value = parameterOverride.Vector2Value; break;
					case ParameterType.Vector3: parameter.Vector3Value = parameterOverride.Vector3Value; break;
					case ParameterType.Quaternion: parameter.QuaternionValue = parameterOverride.QuaternionValue; break;
					case ParameterType.Color: parameter.ColorValue = parameterOverride.ColorValue; break;
					case ParameterType.Object:
					case ParameterType.GameObject: parameter.ObjectValue = parameterOverride.ObjectReferenceValue; break;
				}
			}
		}

		/// <summary>
		/// Leaves the current state and enters the given one (none: the machine rests), telling
		/// the state's actions and the conditions of the transitions watched from it.
		/// </summary>
		public virtual void SetState(IState next)
		{
			var last = state;
			if (last != null)
			{
				foreach (ITransition transition in watchedTransitions)
				{
					transition.OnStateExit();
				}
				watchedTransitions.Clear();
				last.OnExit();
				if (OnStateExit != null) OnStateExit(this, last, next);
			}

			state = next;
			stateTime = 0f;
			if (next == null)
			{
				return;
			}

			next.OnEnter();
			// An action of the state may already have left it.
			if (state != next)
			{
				return;
			}

			watchedTransitions.AddRange(StateMachine.AnyStateTransitionsRecursive);
			next.ParentStateMachine.GetTransitionsFromNode(watchedTransitions, next);
			foreach (ITransition transition in watchedTransitions)
			{
				transition.OnStateEntered();
			}
			if (OnStateEnter != null) OnStateEnter(this, next, last);
		}

		/// <summary>
		/// The state a node stands for: a state itself, or for a machine the state its entry
		/// transitions (or its default) lead to.
		/// </summary>
		private IState Enter(INode node)
		{
			var machine = node as IStateMachine;
			if (machine == null)
			{
				return node as IState;
			}

			var entry = SelectTransition(machine.EntryTransitions);
			Transitioned(entry);
			return Enter(entry != null ? entry.Destination : machine.DefaultNode);
		}

		private IState Exit(IStateMachine machine)
		{
			var parent = machine.Parent as IStateMachine;
			if (parent == null)
			{
				return Enter(machine as INode);
			}

			candidates.Clear();
			parent.GetTransitionsFromNode(candidates, machine as INode);
			var taken = SelectTransition(candidates);
			Transitioned(taken);
			return taken == null ? Enter(parent as INode) : taken.IsExit ? Exit(parent) : Enter(taken.Destination);
		}

		private void Transitioned(ITransition transition)
		{
			if (transition != null)
			{
				lastTransition = transition;
				var serialized = transition as SerializedTransition;
				if (serialized) serialized.OnTransitioned();
			}
		}
	}

	/// <summary>
	/// Transitions are taken at once: the last one taken is reported as complete.
	/// </summary>
	public struct TransitionRuntimeInfo
	{
		public ITransition transition;
		public float normalizedTime;
		public float duration;
	}
}
