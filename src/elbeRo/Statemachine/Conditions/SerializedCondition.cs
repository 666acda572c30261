using UnityEngine;

namespace elbeRo.StateMachine.Conditions
{
	/// <summary>
	/// Base of the conditions a transition holds. It holds by default, so subclasses can chain
	/// with base.Validate().
	/// </summary>
	public abstract class SerializedCondition : Graphs.AbstractGraphObject, ICondition
	{
		[SerializeField]
		protected SerializedTransition parent;

		public IConditionalObject Parent { get { return parent; } }

		public override Graphs.IGraphController Controller { get { return parent ? parent.Controller : null; } }

		/// <summary>
		/// The owning transition sets this when its graph is linked.
		/// </summary>
		public void SetParent(SerializedTransition transition)
		{
			parent = transition;
		}

		public virtual void OnStateEntered() { }
		public virtual void OnStateUpdated() { }
		public virtual void OnStateExit() { }
		public virtual void OnTransitioned() { }

		public virtual bool Validate()
		{
			return true;
		}
	}
}
