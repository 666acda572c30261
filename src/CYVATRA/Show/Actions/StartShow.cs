/*
 * Starts a show's gameplay on state entry. It switches to the show menu unless the power-up
 * dialogue is moving to the shop, then closes that dialogue. It points the FollowPanCYVATRA
 * follower and the background trainer at the dolphin, tracks a level-start event with the level
 * name through Spil, and unpauses the game.
 */
namespace CYVATRA.Show.Actions
{
	using UnityEngine;

	using elbeRo.Singleton;
	using elbeRo.UI.Window;
	using elbeRo.Attributes;

	using CYVATRA.Game.Dolphin;
	using CYVATRA.UI.Dialogues;

	using SelriNex.Unity;

	[AddComponentMenu("CYVATRA/Show/Start Show")]
	public class StartShow : AbstractShowAction
	{
		[SerializeField]
		[WindowField(typeof(Menu))]
		protected string showMenu = "HUD";

		public override void OnStateEnter()
		{
			base.OnStateEnter();

            // Menu activation is skipped while the dialogue is heading to the shop, but the
            // dialogue is closed in both cases.
            if (!MonoBehaviourSingleton<PowerUpDialogue>.Instance.IsChangingToShop)
            {
			    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(showMenu);
            }

			MonoBehaviourSingleton<PowerUpDialogue>.Instance.CloseDialogue();

			var follow = FollowPanCYVATRA.main;
			if(follow)
			{
				follow.SetTargetSmooth(MonoBehaviourSingleton<Dolphin>.Instance.cachedTransform, 2f);
			}

			if(MonoBehaviourSingleton<Show.ShowBackgroundTrainer>.Instance)
			{
				MonoBehaviourSingleton<Show.ShowBackgroundTrainer>.Instance.TrainerInstance.Target =
					MonoBehaviourSingleton<Dolphin>.Instance.gameObject;
			}

			// Tracking needs both a Spil instance and a loaded level, since the level's name is
			// sent.
			if(Spil.Instance != null && Runtime.LevelController.Level != null)
			{
				Spil.Instance.TrackLevelStartEvent(Runtime.LevelController.Level.name);
			}

			// Unpausing last lets actions gated on CYVATRAGame.Paused, such as the bonus fish
			// countdown, start running.
			CYVATRAGame.Paused = false;
		}
	}
}
