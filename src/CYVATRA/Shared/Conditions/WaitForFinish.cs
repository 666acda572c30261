/*
 * Transition condition that passes only when the base check passes and every IBlockingAction on
 * the transition's source state reports IsFinished.
 */
using UnityEngine;

using CYVATRA.Shared.Actions;

namespace CYVATRA.Shared.Conditions
{
	[AddComponentMenu("CYVATRA/Shared/Wait For States to Finish")]
	public sealed class WaitForFinish : elbeRo.StateMachine.Conditions.SerializedCondition, ISharedCondition
	{
		public override bool Validate()
		{
			bool isFinished = base.Validate();

			if (isFinished)
			{
				elbeRo.StateMachine.IState state = (Parent as elbeRo.StateMachine.ITransition).Source as elbeRo.StateMachine.IState;

				if (state != null)
				{
					int count = state.NumActions;
					
					for (int i = 0; i < count; i++)
					{
						elbeRo.StateMachine.IAction action = state.GetActionAt(i);
						if (action is IBlockingAction)
						{
							var blockingAction = action as IBlockingAction;

							// One unfinished blocking action keeps the result false; actions of
							// other types are ignored.
							isFinished &= blockingAction.IsFinished;
						}
					}
				}

			}

			return isFinished;
		}
	}
}
