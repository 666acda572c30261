/*
 * State-machine action that, when its state is entered, sets the assigned costume's visibility
 * from a bool parameter and does nothing if no costume is assigned.
 */
using UnityEngine;

using CYVATRA.Game;

namespace CYVATRA.Shared.Actions
{
	[AddComponentMenu("CYVATRA/Shared/Set Costume Visible")]
	public class SetCostumeVisible : AbstractBlockingAction, ISharedAction
	{
		[SerializeField]
		private CYVATRA.Game.Costumes.CostumeItem costume;

		[SerializeField]
		private elbeRo.StateMachine.Parameters.BoolParameter visible;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			if (costume)
				costume.IsVisible = visible.Value;
		}
	}
}
