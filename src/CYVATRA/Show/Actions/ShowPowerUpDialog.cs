/*
 * Opens the power-up dialogue offering double jump and parachute, with try-out allowed as
 * configured.
 */
using elbeRo.Attributes;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	using PowerUp;
	using UI.Dialogues;

	[AddComponentMenu("CYVATRA/Show/Show PowerUp Dialog")]
	public class ShowPowerUpDialog : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private bool allowTryOut;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			// Levels below the free promotion id get no dialogue; with FreePromotion 5, level 4 is
			// skipped and level 5 shows it.
			if(Runtime.LevelController.Level.LevelId < PowerUpManager.Instance.FreePromotion)
				return;

			PowerUpItem doubleJump = PowerUpManager.Instance.GetPowerUp(PowerUpType.DoubleJump) as PowerUpItem;
			PowerUpItem glide = PowerUpManager.Instance.GetPowerUp(PowerUpType.Parachute) as PowerUpItem;
			PowerUpDialogue.Instance.Show(doubleJump, glide, allowTryOut);
		}
		#endregion
	}
}
