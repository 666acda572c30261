/*
 * Show graph asset that exposes its nodes as ShowStates. It finds its start, finish and cancel
 * states by scanning the nodes in order for the first node of each type. It reaches its
 * ShowSettings and the active ShowRuntime through its Controller.
 */
namespace CYVATRA.Show
{
	using elbeRo.Graphs;
	using elbeRo.StateMachine;
	
	using CYVATRA.Show.States;

	/// <summary>
	/// Data asset containing a collection of <see cref="AbstractShowState"/> inside a graph.
	/// </summary>
	public class ShowStateMachine : SerializedStateMachine
	{
		public ShowState[] States
		{
			get
			{
				// A new array is built on every access, so callers should cache it rather than
				// read it in loops.
				var states = new ShowState[nodes.Count];
				for (var i = 0; i < states.Length; i++)
				{
					states[i] = (ShowState)nodes[i];
				}
				return states;
			}
		}

		public StartState StartState
		{
			get { return FindFirstState<StartState>(); }
		}

		public FinishState FinishState
		{
			get { return FindFirstState<FinishState>(); }
		}

		public CancelState CancelState
		{
			get { return FindFirstState<CancelState>(); }
		}

		public ShowSettings ShowSettings
		{
			get { return Controller as ShowSettings; }
		}

		public ShowRuntime Runtime
		{
			get { return (Controller as StateMachineController).Runtime as ShowRuntime; }
		}

		/// <summary>
		/// The scan follows node order and returns the first match, so if two FinishStates exist
		/// the earlier node wins; it returns null when none is present.
		/// </summary>
		private T FindFirstState<T>() where T : SerializedNode
		{
			var count = nodes.Count;
			for (var i = 0; i < count; i++)
			{
				if (nodes[i] is T)
				{
					return nodes[i] as T;
				}
			}
			return null;
		}
	}
}
