using System;
using System.Collections.Generic;

using UnityEngine;

using elbeRo.StateMachine.Conditions;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// A transition from its source node (none for entry and any-state transitions) to its
	/// destination (none for exit transitions). It passes when all its conditions hold.
	/// </summary>
	public class SerializedTransition : Graphs.AbstractGraphObject, ITransition
	{
		[SerializeField]
		protected SerializedStateMachine parent;
		[SerializeField]
		protected SerializedNode source;
		[SerializeField]
		protected SerializedNode destination;
		[SerializeField]
		protected List<SerializedCondition> conditions = new List<SerializedCondition>();
		[SerializeField]
		protected bool mute;
		[SerializeField]
		protected bool solo;
		[SerializeField]
		protected bool isExit;

		/// <summary>
		/// The condition interfaces this transition accepts; others are reported when linked.
		/// </summary>
		public virtual Type[] ConditionTypes
		{
			get { return new Type[] { typeof(IStateMachineCondition) }; }
		}

		public int NumConditions { get { return conditions.Count; } }
		public Graphs.INode Source { get { return source; } }
		public Graphs.INode Destination { get { return destination; } }
		public string UniqueName { get { return name; } }
		public int UniqueNameHash { get { return Animator.StringToHash(name); } }
		public Graphs.IGraph Parent { get { return parent; } }
		public bool Mute { get { return mute; } }
		public bool Solo { get { return solo; } }
		public bool IsExit { get { return isExit; } }
		public bool IsEntryTransition { get { return parent && parent.IsEntryTransition(this); } }
		public bool IsAnyStateTransition { get { return parent && parent.IsAnyStateTransition(this); } }

		public override Graphs.IGraphController Controller { get { return parent ? parent.Controller : null; } }

		public void Link(SerializedStateMachine graph)
		{
			parent = graph;

			var types = ConditionTypes;
			foreach (var condition in conditions)
			{
				if (condition)
				{
					condition.SetParent(this);

					if (Array.Exists(types, t => t.IsInstanceOfType(condition)) == false)
					{
						Debug.LogWarning("Condition " + condition.name + " does not fit transition " + name);
					}
				}
			}
		}

		/// <summary>
		/// Every condition is asked, also after one has failed, since some sample their target on
		/// each call (e.g. an animation state edge).
		/// </summary>
		public virtual bool Validate()
		{
			bool result = true;
			foreach (var condition in conditions)
			{
				if (condition) result &= condition.Validate();
			}
			return result;
		}

		public virtual void OnStateEntered()
		{
			foreach (var condition in conditions)
			{
				if (condition) condition.OnStateEntered();
			}
		}

		public virtual void OnStateExit()
		{
			foreach (var condition in conditions)
			{
				if (condition) condition.OnStateExit();
			}
		}

		public virtual void OnStateUpdated()
		{
			foreach (var condition in conditions)
			{
				if (condition) condition.OnStateUpdated();
			}
		}

		/// <summary>
		/// Called by the runtime when this transition is taken.
		/// </summary>
		public virtual void OnTransitioned()
		{
			foreach (var condition in conditions)
			{
				if (condition) condition.OnTransitioned();
			}
		}
	}
}
