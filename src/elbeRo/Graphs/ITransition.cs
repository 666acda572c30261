using UnityEngine;

namespace elbeRo.Graphs
{
	/// <summary>
	/// elbeRo.Statemachine.ITransition extends this type and shares its simple name.
	/// </summary>
	public interface ITransition
	{
		INode Source { get; }

		INode Destination { get; }

		string UniqueName { get; }

		int UniqueNameHash { get; }

		IGraph Parent { get; }

		bool Mute { get; }

		bool Solo { get; }

		bool Validate();
	}
}
