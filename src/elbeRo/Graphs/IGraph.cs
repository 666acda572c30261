/*
 * Contract for a nested graph of nodes and transitions. A graph knows its Parent and Root and its
 * child Graphs, and it reaches nodes by index, by unique name or by guid hash. The recursive
 * members return whole Lists, while Nodes and Graphs return only enumerables.
 */
using System.Collections.Generic;

namespace elbeRo.Graphs
{
    /// <summary>
    /// ITransition here resolves to elbeRo.Graphs.ITransition, not the Statemachine one.
    /// </summary>
    public interface IGraph
    {
        INode DefaultNode { get; }

        string Name { get; set; }

        int NodeCount { get; }

        IEnumerable<INode> Nodes { get; }

        List<INode> NodesRecursive { get; }

        List<ITransition> TransitionsRecursive { get; }

        IGraph Parent { get; }

        IGraph Root { get; }

        IEnumerable<IGraph> Graphs { get; }

        List<IGraph> GraphsRecursive { get; }

        int TransitionCount { get; }

        INode FindNodeByName(string uniqueName);

        /// <summary>
        /// Takes the int value matching INode.GuidHash rather than the Guid string.
        /// </summary>
        INode FindNode(int guidHash);

        IGraph GetGraph(int index);

        INode GetNode(int index);

        /// <summary>
        /// Results go into the caller-supplied list instead of a returned collection.
        /// </summary>
        void GetTransitionsFromNode(IList<ITransition> results, INode state);

        void GetTransitionsToNode(IList<ITransition> results, INode state);

        ITransition FindTransition(string transitionUniqueName);

        ITransition FindTransition(int transitionUniqueName);

        INode ValidateTransitions(IList<ITransition> transitions);
    }
}
