/*
 * An internal A* graph contract for a node type that lists its neighbouring nodes.
 */
using System.Collections.Generic;

namespace elbeRo.Graphs.Astar
{
	internal interface IHasNeighbours<N>
	{
		IEnumerable<N> Neighbors { get; }
	}
}
