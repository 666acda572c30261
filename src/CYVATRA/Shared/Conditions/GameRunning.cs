/*
 * Transition condition that passes whenever the game is not paused.
 */
using UnityEngine;
using CYVATRA;

namespace CYVATRA.Shared.Conditions
{
	[AddComponentMenu("CYVATRA/Shared/Is Game running")]
	public class GameRunning : elbeRo.StateMachine.Conditions.SerializedCondition, ISharedCondition
	{
		public override bool Validate()
		{
			return !CYVATRAGame.Paused;
		}
	}
}
