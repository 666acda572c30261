using UnityEngine;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// Base of the actions a state holds. The state passes its lifecycle on to them, in the order
	/// they are listed.
	/// </summary>
	public abstract class SerializedAction : Graphs.AbstractGraphObject, IAction
	{
		[SerializeField]
		protected SerializedState parent;

		public IState Parent { get { return parent; } }

		public override Graphs.IGraphController Controller { get { return parent ? parent.Controller : null; } }

		/// <summary>
		/// The owning state sets this when its graph is linked.
		/// </summary>
		public void SetParent(SerializedState state)
		{
			parent = state;
		}

		public virtual void OnStateEnter() { }
		public virtual void OnStateExit() { }
		public virtual void OnStateUpdated() { }
		public virtual void OnStateLateUpdated() { }
		public virtual void OnStateFixedUpdated() { }
		public virtual void OnAnimatorIK(int layer) { }
		public virtual void OnAnimatorMove() { }
	}
}
