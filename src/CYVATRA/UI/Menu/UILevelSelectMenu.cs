/*
 * Level-select menu that wires three buttons in Awake. Add-coins fades the screen and opens
 * whichever menu GetMoreCoinsMenu names, with deactivation type None. Shop opens the shop on the
 * Outfits category. The achievements button is hidden every time the menu is enabled.
 */
using CYVATRA.Level;
using UnityEngine;
using CYVATRA.GameLogic;
using elbeRo.Serialization;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using elbeRo.Singleton;
using CYVATRA.Show;
using CYVATRA.UI.Shop;
using CYVATRA.UI.World;
using CYVATRA.World;
using elbeRo.Audio;
using SelriNex.Unity.Helpers;
using CYVATRA.Game.Costumes;
using CYVATRA.Ads;
using elbeRo.EventSystems;
using elbeRo.Attributes;

namespace CYVATRA.UI.Menu {
	public sealed class UILevelSelectMenu : UIMDSMenu {
		[SerializeField][Header("Buttons")]
		[elbeRo.AssetVerifier.Attributes.VerifyNotNull]	private GameObject addCoinsButton;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull]	private GameObject shopButton;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull]	private GameObject achievementsButton;

		protected override void Awake() {
			base.Awake();
			// These fields are marked VerifyNotNull, so the handlers are registered without null
			// checks.
			UIEventListener.Get(addCoinsButton).onClick = HandleAddCoinsButtonClickEvent;
			UIEventListener.Get(achievementsButton).onClick = HandleAchievementsButtonClickEvent;
			UIEventListener.Get(shopButton).onClick = HandleShopButtonClickEvent;
		}

		protected override void OnEnable() {
			base.OnEnable();

			if(achievementsButton) {
				// Re-hidden on each enable, so the button stays hidden even if something else
				// activated it.
				achievementsButton.SetActive(false);
			}
		}

		private void HandleAddCoinsButtonClickEvent(GameObject go) {
			// The coins menu opens while the screen is faded, then the fade is reversed.
			CameraFade.FadeIn(delegate {
				MenuManager.Instance.ActivateMenu(UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu(), null, MenuDeactivationType.None);
				CameraFade.FadeOut();
			});
		}

		private void HandleAchievementsButtonClickEvent(GameObject button) {
		}

		private void HandleShopButtonClickEvent(GameObject button) {
			AbstractShopMenu.ActivateMenuWithCategory(ShopCategoryType.Outfits);
		}

	} 

} // namespace CYVATRA.UI.Menu
