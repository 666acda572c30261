/*
 * Holds one level of a state machine graph and answers lookups over it and over the machines
 * nested in it. Linking starts at the root with the controller and recurses through the nodes, so
 * each node, transition and nested machine learns its parent. Controller and Root then walk that
 * parent chain upward. Recursive queries walk nested machines in pre-order: a machine comes before
 * its own nodes, and this level's transitions come before those of nested ones. The runtime reads
 * transition lists from here in order and takes the first that passes, so list order is priority.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using INode = elbeRo.Graphs.INode;
using IGraph = elbeRo.Graphs.IGraph;
using GraphTransition = elbeRo.Graphs.ITransition;

namespace elbeRo.StateMachine
{
	/// <summary>
	/// A state machine graph: its nodes (states and nested state machines), the transitions
	/// between them, and its entry and any-state transitions. The root machine knows its
	/// controller; nested ones ask their parent.
	/// </summary>
	public class SerializedStateMachine : SerializedNode, IStateMachine
	{
		[SerializeField]
		protected StateMachineController controller;
		[SerializeField]
		protected List<SerializedNode> nodes = new List<SerializedNode>();
		[SerializeField]
		protected List<SerializedTransition> transitions = new List<SerializedTransition>();
		[SerializeField]
		protected List<SerializedTransition> entryTransitions = new List<SerializedTransition>();
		[SerializeField]
		protected List<SerializedTransition> anyStateTransitions = new List<SerializedTransition>();
		/// <summary>
		/// When unset, the first node is the default.
		/// </summary>
		[SerializeField]
		protected SerializedNode defaultState;

		public override StateMachineController Controller { get { return parent ? parent.Controller : controller; } }

		/// <summary>
		/// Unity's bool test treats a destroyed default as unset. With no nodes this is null.
		/// </summary>
		public INode DefaultNode { get { return defaultState ? defaultState : nodes.FirstOrDefault(); } }
		/// <summary>
		/// Null when the default node is a nested machine rather than a state.
		/// </summary>
		public IState DefaultState { get { return DefaultNode as IState; } }
		public string Name { get { return name; } set { name = value; } }
		public int NodeCount { get { return nodes.Count; } }
		public IEnumerable<INode> Nodes { get { return nodes; } }
		public IGraph Root { get { return parent ? parent.Root : this; } }
		/// <summary>
		/// Only the nested machines among the direct nodes, in list order, so indices into this
		/// sequence differ from node indices.
		/// </summary>
		public IEnumerable<IGraph> Graphs { get { return nodes.OfType<SerializedStateMachine>(); } }
		public int TransitionCount { get { return transitions.Count; } }
		/// <summary>
		/// Each call builds a new array, so callers may keep or change it without touching the
		/// graph.
		/// </summary>
		public ITransition[] EntryTransitions { get { return entryTransitions.ToArray(); } }
		public ITransition[] AnyStateTransitions { get { return anyStateTransitions.ToArray(); } }

		public List<INode> NodesRecursive
		{
			get
			{
				var result = new List<INode>();
				foreach (var node in nodes)
				{
					result.Add(node);
					// Pre-order walk: nodes [A, M, D] with M holding [B, C] give A, M, B, C, D.
					if (node is SerializedStateMachine) result.AddRange((node as SerializedStateMachine).NodesRecursive);
				}
				return result;
			}
		}

		public List<GraphTransition> TransitionsRecursive
		{
			get
			{
				// This level's transitions come before any nested machine's, so a name shared
				// across levels finds the outer one.
				var result = new List<GraphTransition>(OwnTransitions);
				foreach (var graph in Graphs) result.AddRange(graph.TransitionsRecursive);
				return result;
			}
		}

		public List<IGraph> GraphsRecursive
		{
			get
			{
				var result = new List<IGraph>();
				foreach (var graph in Graphs)
				{
					result.Add(graph);
					result.AddRange(graph.GraphsRecursive);
				}
				return result;
			}
		}

		public List<ITransition> AnyStateTransitionsRecursive
		{
			get
			{
				// This machine's any-state transitions precede those of nested machines. Because
				// the runtime takes the first that passes, an outer one wins over an inner one
				// passing in the same update.
				var result = new List<ITransition>(anyStateTransitions.Where(t => t));
				foreach (SerializedStateMachine graph in Graphs) result.AddRange(graph.AnyStateTransitionsRecursive);
				return result;
			}
		}

		private IEnumerable<SerializedTransition> OwnTransitions
		{
			// The order is regular, then entry, then any-state. Unity's bool test drops empty or
			// destroyed entries.
			get { return transitions.Concat(entryTransitions).Concat(anyStateTransitions).Where(t => t); }
		}

		/// <summary>
		/// Links the root machine to its controller, and every node, transition, action and
		/// condition below it to its parent.
		/// </summary>
		public void Link(StateMachineController owner)
		{
			controller = owner;
			// A null parent makes this the root, so Controller returns the field just set and Root
			// returns this.
			Link((SerializedStateMachine)null);
		}

		public override void Link(SerializedStateMachine graph)
		{
			base.Link(graph);

			// Nodes come first, and they recurse into nested machines; this level's transitions
			// follow.
			foreach (var node in nodes)
			{
				if (node) node.Link(this);
			}
			foreach (var transition in OwnTransitions)
			{
				transition.Link(this);
			}
		}

		public INode FindNodeByName(string uniqueName)
		{
			// First match in pre-order; null when no node has the name.
			return NodesRecursive.Find(n => n.UniqueName == uniqueName);
		}

		public INode FindNode(int guidHash)
		{
			return NodesRecursive.Find(n => n.GuidHash == guidHash);
		}

		public IState FindStateByName(string uniqueName)
		{
			return FindNodeByName(uniqueName) as IState;
		}

		public IState FindState(int uniqueNameHash)
		{
			// Hashes every node name on each call. If the first node whose name matches is a
			// nested machine, the result is null.
			return NodesRecursive.Find(n => Animator.StringToHash(n.UniqueName) == uniqueNameHash) as IState;
		}

		public IGraph GetGraph(int index)
		{
			// The index counts nested machines only: with nodes [A, M1, B, M2], GetGraph(1) is M2
			// while GetNode(1) is M1. ElementAt throws past the end.
			return Graphs.ElementAt(index);
		}

		public INode GetNode(int index)
		{
			return nodes[index];
		}

		public void GetTransitionsFromNode(IList<GraphTransition> results, INode state)
		{
			// Only the regular transitions of this level are added. Results is appended to, not
			// cleared, and keeps list order, which is the priority the runtime uses.
			foreach (var transition in transitions)
			{
				if (transition && transition.Source == state) results.Add(transition);
			}
		}

		public void GetTransitionsToNode(IList<GraphTransition> results, INode state)
		{
			// Unlike GetTransitionsFromNode, this includes entry and any-state transitions.
			foreach (var transition in OwnTransitions)
			{
				if (transition.Destination == state) results.Add(transition);
			}
		}

		public GraphTransition FindTransition(string transitionUniqueName)
		{
			return TransitionsRecursive.Find(t => t.UniqueName == transitionUniqueName);
		}

		public GraphTransition FindTransition(int transitionUniqueName)
		{
			// Compares against Animator.StringToHash of each transition's name.
			return TransitionsRecursive.Find(t => t.UniqueNameHash == transitionUniqueName);
		}

		/// <summary>
		/// Returns the destination of the transition the runtime would take from this list, or
		/// null when none passes.
		/// </summary>
		public INode ValidateTransitions(IList<GraphTransition> candidates)
		{
			// This evaluates conditions just as the runtime does, stopping at the first transition
			// that passes.
			var transition = StateMachineRuntime.SelectTransition(candidates);
			return transition != null ? transition.Destination : null;
		}

		public bool IsAnyStateTransition(ITransition transition)
		{
			// Membership is by reference in this level's list only, so an any-state transition of
			// a nested machine gives false here.
			return anyStateTransitions.Contains(transition as SerializedTransition);
		}

		public bool IsEntryTransition(ITransition transition)
		{
			return entryTransitions.Contains(transition as SerializedTransition);
		}
	}
}
