using UnityEngine;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// A node of a state machine graph: a state or a nested state machine. Its unique name is the
	/// asset's name.
	/// </summary>
	public abstract class SerializedNode : Graphs.AbstractGraphObject, Graphs.INode
	{
		[SerializeField]
		protected SerializedStateMachine parent;

		public Graphs.IGraph Parent { get { return parent; } }
		public string UniqueName { get { return name; } }

		public override Graphs.IGraphController Controller { get { return parent ? parent.Controller : null; } }

		/// <summary>
		/// Called by the parent graph when it links its nodes, transitions and their children.
		/// </summary>
		public virtual void Link(SerializedStateMachine graph)
		{
			parent = graph;
		}
	}
}
