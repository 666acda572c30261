/*
 * Node contract: a parent graph, a unique name, a Guid string and an int GuidHash.
 */
using System;

namespace elbeRo.Graphs
{
	public interface INode
	{
		IGraph Parent { get; }

		string UniqueName { get; }

		string Guid { get; }

		int GuidHash { get; }
	}
}
