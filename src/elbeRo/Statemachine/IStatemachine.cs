/*
 * Graph specialisation that adds a default state and state lookup by name or by hash.
 */
using elbeRo.Graphs;
using UnityEngine;

namespace elbeRo.Statemachine
{
	public interface IStatemachine : IGraph
	{
        IState DefaultState { get; }

		IState FindStateByName(string uniqueName);

		IState FindState(int uniqueNameHash);
    }
}
