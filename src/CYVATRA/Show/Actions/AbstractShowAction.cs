/*
 * Base for show actions that adds optional enter/exit logging and gives subclasses the ShowRuntime
 * of the owning show state machine.
 */
using elbeRo.StateMachine;
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	public abstract class AbstractShowAction : AbstractBlockingAction, IShowStateMachineAction
	{
		#region Variables
		[SerializeField]
		private bool log;
		#endregion
		#region Properties
		/// <summary>
		/// Resolved on each read; the parent's state machine must be a ShowStateMachine, or the
		/// failed cast gives null and the Controller access throws.
		/// </summary>
		public ShowRuntime Runtime {
			get {
				ShowStateMachine showStateMachine = (Parent.ParentStateMachine as ShowStateMachine);
				return showStateMachine.Controller.Runtime as ShowRuntime;
			}
		}
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			if(log)
				Debug.Log("On State Enter: " + parent.name + "::" + name);
		}

		public override void OnStateExit() {
			base.OnStateExit();
			if(log)
				Debug.Log("On State Exit: " + parent.name + "::" + name);
		}

		#endregion
	}
}
