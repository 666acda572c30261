/*
 * A serialized state machine for tutorials. It exposes its nodes as tutorial states, finds the
 * first start, finish and cancel states by type, and reaches its settings and runtime through its
 * controller.
 */
using System.Linq;
using elbeRo.Graphs;
using elbeRo.StateMachine;
using CYVATRA.Tutorial.States;

namespace CYVATRA.Tutorial
{
    public class TutorialStateMachine : SerializedStateMachine
    {
        #region Convenience Properties
        /// <summary>
        /// Casts each node in the node list to the tutorial state type; this throws if a node
        /// is not a tutorial state.
        /// </summary>
        public CYVATRA.Tutorial.States.TutorialState[] States  {  get { return this.nodes.Cast<CYVATRA.Tutorial.States.TutorialState>().ToArray(); } }
        public StartState StartState { get { return FindFirstState<StartState>(); } }
        public FinishState FinishState { get { return FindFirstState<FinishState>(); } }
        public CancelState CancelState { get { return FindFirstState<CancelState>(); } }
        public TutorialSettings TutorialSettings { get { return this.Controller as TutorialSettings; } }
        /// <summary>
        /// Throws if Controller is not a StateMachineController; gives null if the runtime is not a
        /// TutorialRuntime.
        /// </summary>
        public TutorialRuntime Runtime { get { return ((this.Controller as StateMachineController).Runtime as TutorialRuntime); } }
        #endregion


        #region Methods
        /// <summary>
        /// A linear scan in node order that returns the first node of type T, or null when none
        /// matches. If a graph has two start states, the earlier one is used.
        /// </summary>
        private T FindFirstState<T>() where T : SerializedNode
        {
            for (int i = 0, imax = this.nodes.Count; i < imax; ++i)
            {
                if (this.nodes[i] is T)
                    return (T)this.nodes[i];
            }

            return null as T;
        }
        #endregion
    }
}
