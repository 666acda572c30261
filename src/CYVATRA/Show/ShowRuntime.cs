/*
 * Runs one show's state machine for a level and keeps a two-way link with that level. Assigning
 * LevelController clears the old controller's CurrentShowRuntime and points the new one at this
 * runtime. SetState raises OnStarted, OnFinished or OnCanceled when the entered state is a
 * StartState, FinishState or CancelState. FinishShow and CancelShow enter those states and then
 * clear the level controller's back-reference.
 */
namespace CYVATRA.Show
{
	using System;

	using elbeRo.StateMachine;

	using CYVATRA.Level;
	using CYVATRA.Show.States;

	/// <summary>
	/// Holds the instance of a <see cref="ShowSettings"/> and implements all functionality for runtime execution of nodes.
	/// </summary>
	public class ShowRuntime : StateMachineRuntime
	{
		public event Action<ShowRuntime> OnCanceled;
		public event Action<ShowRuntime> OnFinished;
		public event Action<ShowRuntime> OnStarted;

		private PlayableLevelController levelController;
		private ShowSettings showSettings;
		
		public ShowRuntime(ShowSettings show, PlayableLevelController target) : base(show)
		{
			LevelController = target;
			this.showSettings = show;
		}

		public ShowStateMachine ShowStateMachine
		{
			get { return StateMachine as ShowStateMachine; }
		}

		public ShowSettings ShowSettingsInstance
		{
			get { return Controller as ShowSettings; }
		}

		public PlayableLevelController LevelController
		{
			get
			{
				return levelController;
			}
			set
			{
				// The inequality check makes assigning the current controller again a no-op.
				if(levelController != value)
				{
					if(levelController != null)
					{
						levelController.CurrentShowRuntime = null;
					}

					levelController = value;

					if(levelController != null)
					{
						levelController.CurrentShowRuntime = this;
					}
				}
			}
		}

		public void FinishShow()
		{
			// Only the controller's CurrentShowRuntime is cleared afterwards; this runtime's
			// levelController field stays set, so Runtime.LevelController remains usable.
			SetState(ShowStateMachine.FinishState);

			if(LevelController != null)
			{
				LevelController.CurrentShowRuntime = null;
			}
		}

		public void CancelShow()
		{
			SetState(ShowStateMachine.CancelState);

			if(LevelController != null)
			{
				LevelController.CurrentShowRuntime = null;
			}
		}

		public override void SetState(IState state)
		{
			base.SetState(state);

			// Events are raised after the base transition, and ordinary ShowState entries raise
			// none.
			if(state is StartState)
			{
				if(OnStarted != null)
				{
					OnStarted(this);
				}
			}
			else if(state is FinishState)
			{
				if(OnFinished != null)
				{
					OnFinished(this);
				}
			}
			else if(state is CancelState)
			{
				if(OnCanceled != null)
				{
					OnCanceled(this);
				}
			}
		}
	}
}
