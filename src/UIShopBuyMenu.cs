/*
 * Costume purchase screen. Awake wires the back, add-coins and view-video buttons. OnShowMenu and
 * OnHideMenu act only when the menu passed is this one: they show or hide a dolphin preview and
 * turn its Billboard toward the UI camera. The costs panel is hidden when the costume whose id is
 * stored under the CurrentBuyItem PlayerPrefs key unlocks through in-app purchase. The add-coins
 * handler opens the offer menu until the Coins.Offer.Expired flag is set and switches menus behind
 * a camera fade.
 */
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Ads;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using CYVATRA.Game.Costumes;
using elbeRo.Platform;
using elbeRo.UI.Window;

/// <summary>
/// Shop Buy Menu.
/// </summary>
public class UIShopBuyMenu : UIMDSMenu
{
	#region Serialized Inspector Properties
	[Header("Buttons")]
	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GameObject addCoinsButton;

	/// <summary>
	/// The dolphin preview.
	/// </summary>
	[SerializeField]
	private GameObject dolphinPreview;

	[SerializeField]
	private GameObject viewVideoButton;

	[SerializeField]
	private GameObject costsPanel;

	[SerializeField]
	private GameObject buyButton;
	#endregion

	/// <summary>
	/// The button that buys the previewed costume.
	/// </summary>
	public GameObject CurrentBuyButton { get { return buyButton; } }

	#region Mono Overrides
	protected override void Awake ()
	{
		base.Awake ();
		if (backButton) {
			UIEventListener.Get (backButton).onClick = HandleBackButtonClickEvent;
		}

		if (addCoinsButton) {
			UIEventListener.Get (addCoinsButton).onClick = HandleAddCoinsClickEvent;
		}

		if (viewVideoButton) {
			UIEventListener.Get (viewVideoButton).onClick = HandleViewVideoClickEvent;
		}
	}
	#endregion

	#region Event Handlers
	private void HandleBackButtonClickEvent (GameObject go)
	{
		NavigateBack(null);
	}

	private void HandleAddCoinsClickEvent (GameObject go)
	{
		var nextMenu = "MoreCoins";

		// When the flag reads false, the offer menu is chosen instead of the plain coin menu.
		var expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
		if(!expired)
		{
			nextMenu = "MoreCoinsOffer";
		}
	
		CameraFade.FadeOut( ()=> {
			// Activated inside the fade-out callback so the switch is hidden, then the camera
			// fades back in.
			MenuManager.Instance.ActivateMenu( nextMenu, null, MenuDeactivationType.None );

			CameraFade.FadeIn();
		});

	}

	/// <summary>
	/// Raises the hide menu event.
	/// </summary>
	/// <param name="m">M.</param>
	private void OnHideMenu (Menu m)
	{
		if (m == this) {
			if (dolphinPreview) {
				dolphinPreview.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Raises the show menu event.
	/// </summary>
	/// <param name="m">M.</param>
	private void OnShowMenu (Menu m)
	{
		if (m == this) {
			if (dolphinPreview) {
				dolphinPreview.SetActive (true);
				var billboard = dolphinPreview.GetComponentInChildren<Billboard>();
				if(billboard){
					// Finds the camera that renders this menu's layer, and the billboard faces it
					// instead of the main camera.
					var cam = NGUITools.FindCameraForLayer(gameObject.layer);
					if(cam){
						billboard.alwaysUseMain = false;
						billboard.flipForward = false;
						billboard.target = cam.transform;
					}
				}
			}
		}

		// Runs even when the shown menu is not this one. A missing costume leaves the costs panel
		// visible.
		var costume = CostumeDatabase.GetCostumeItem(PlayerPrefs.GetInt("CurrentBuyItem"));
		var unlocksWithIAP = costume != null && costume.UnlockViaIAP;
		NGUITools.SetActive(costsPanel, !unlocksWithIAP);
	}

	private void HandleViewVideoClickEvent(GameObject go)
	{
		var parameters = new Dictionary<string, string>();
		// The location tag names this screen for the ad request.
		parameters.Add("location", "Buy Outfit Menu");
		AdsManager.ShowChartboostMenu (parameters);
	}
	#endregion
}
