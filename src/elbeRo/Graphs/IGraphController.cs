using System;
using System.Collections.Generic;

using elbeRo.Database;

namespace elbeRo.Graphs
{
	/// <summary>
	/// Controllers are id assets, so the object databases can look them up by id.
	/// </summary>
	public interface IGraphController : IIdAsset
	{
		IGraph	Graph	{ get; }
		string	Name	{ get; }

		/// <summary>
		/// Creates a duplicate of this instance with HideFlags.HideAndDontSave if NOT deep cloning the graph, its signals and transitions (only the controller is cloned)
		/// </summary>
		/// <returns>Returns the cloned controller with all associated graph data.</returns>
		IGraphController Instantiate(UnityEngine.HideFlags hideFlags = UnityEngine.HideFlags.HideAndDontSave);
		
		/// <summary>
		/// Appends matches to a list the caller supplies, so that list can be reused.
		/// </summary>
		void FindAllNodes(IList<INode> result, Predicate<INode> predicate);
	}
}
