using System;
using System.Collections.Generic;

using UnityEngine;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// A state holding a list of actions: entering, updating and leaving the state passes on to
	/// each action in list order.
	/// </summary>
	public class SerializedState : SerializedNode, IState
	{
		[SerializeField]
		protected List<SerializedAction> actions = new List<SerializedAction>();

		/// <summary>
		/// The action interfaces this state accepts; an action implementing none of them is
		/// reported when the graph is linked.
		/// </summary>
		public virtual Type[] ActionTypes
		{
			get { return new Type[] { typeof(IStateMachineAction) }; }
		}

		public IStateMachine ParentStateMachine { get { return parent; } }
		public int NumActions { get { return actions.Count; } }

		public override void Link(SerializedStateMachine graph)
		{
			base.Link(graph);

			var types = ActionTypes;
			foreach (var action in actions)
			{
				if (action)
				{
					action.SetParent(this);

					if (Array.Exists(types, t => t.IsInstanceOfType(action)) == false)
					{
						Debug.LogWarning("Action " + action.name + " does not fit state " + name);
					}
				}
			}
		}

		public virtual void OnEnter()
		{
			foreach (var action in actions)
			{
				if (action) action.OnStateEnter();
			}
		}

		public virtual void OnExit()
		{
			foreach (var action in actions)
			{
				if (action) action.OnStateExit();
			}
		}

		public virtual void OnUpdate()
		{
			foreach (var action in actions)
			{
				if (action) action.OnStateUpdated();
			}
		}

		public virtual void OnFixedUpdate()
		{
			foreach (var action in actions)
			{
				if (action) action.OnStateFixedUpdated();
			}
		}

		public virtual void OnLateUpdate()
		{
			foreach (var action in actions)
			{
				if (action) action.OnStateLateUpdated();
			}
		}

		public virtual void OnAnimatorIK(int layer)
		{
			foreach (var action in actions)
			{
				if (action) action.OnAnimatorIK(layer);
			}
		}

		public IAction GetActionAt(int i)
		{
			return actions[i];
		}

		public T GetAction<T>() where T : class, IAction
		{
			foreach (var action in actions)
			{
				if (action is T) return action as T;
			}
			return null;
		}

		public void GetActions<T>(IList<T> list) where T : class, IAction
		{
			foreach (var action in actions)
			{
				if (action is T) list.Add(action as T);
			}
		}
	}
}
