/*
 * Main shop hub that routes to the outfits, powers and sale sub-shops, coin purchase, a
 * rewarded-video prompt and outfit sharing behind a parental gate. On the first run, Activate
 * seeds a prize-wheel timestamp five minutes ahead. If the wheel or a free spin is available and
 * CheckIfUpdated reports a newer bundle version, Activate opens the PrizeWheel menu instead of
 * this one and sets the reward menu to come back here. OnEnable refreshes the polaroid with the
 * current costume and anchors it by screen ratio. The back button and Android back navigation use
 * the same previous-menu rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

/// <summary>
/// Shop Menu.
/// </summary>
public class UIShopMenu : UIMDSMenu
{
	#region Serialized Inspector Properties
	[SerializeField]
	[Header("Buttons")]
	private GameObject backButton;

	[SerializeField]
	private GameObject addCoinsButton;

	[SerializeField]
	private GameObject viewVideoButton;

	[SerializeField]
	private GameObject outfitsButton;

	[SerializeField]
	private GameObject powersButton;

	[SerializeField]
	private GameObject salesButton;

	[SerializeField]
	private GameObject endOfYearPromo;

	[SerializeField]
	private GameObject shareOutfitButton;

	[SerializeField]
	private GameObject polaroid;

	[SerializeField]
	private UISprite polaroidOutfit;

	[SerializeField]
	private Transform normalTransform;

	[SerializeField]
	private Transform wideTransform;

	#endregion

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

		if (outfitsButton) {
			UIEventListener.Get (outfitsButton).onClick = HandleOutfitsButtonClickEvent;
		}

		if (powersButton) {
			UIEventListener.Get (powersButton).onClick = HandlePowersButtonClickEvent;
		}

		if (salesButton) {
			UIEventListener.Get (salesButton).onClick = HandleSalesButtonClickEvent;
		}

		if (shareOutfitButton) {
			UIEventListener.Get (shareOutfitButton).onClick = HandleShareOutfitButtonClickEvent;
		}
	}

	public override void Activate(bool fade, Action<Menu> onComplete)
	{
		// Defaults to true, so a missing key counts as the first run.
		bool firstTime = PlayerPrefsManager.GetBool ("SpinWheelIsFirstTime", true);
		if (firstTime) {
			DateTime tempTime = DateTime.Now;
			tempTime = tempTime.AddMinutes (5d);
			PlayerPrefsManager.SetObject (CYVATRA.UI.PrizeWheel.PrizeWheel.TimeStampKey, tempTime);
			PlayerPrefsManager.SetBool ("SpinWheelIsFirstTime",false);
		}



		// CheckIfUpdated is called before the availability test and stores the new version
		// whenever it returns true, so the redirect can fire at most once per version increase.
		var isNew = CheckIfUpdated ();

		if (CYVATRA.UI.PrizeWheel.PrizeWheel.IsWheelAvailable () || PlayerPrefsManager.GetBool (CYVATRA.UI.PrizeWheel.PrizeWheelReward.FreeSpinAvailableKey)) {
			if(isNew){
				PlayerPrefsManager.SetBool (CYVATRA.UI.PrizeWheel.PrizeWheelReward.FreeSpinButtonActiveKey, true);
				// NextMenuName receives this menu's object name, so the reward screen returns
				// here.
				var reward =  MenuManager.Instance.GetMenu ("PrizeWheelReward") as CYVATRA.UI.PrizeWheel.PrizeWheelReward;
				reward.NextMenuName = name;
				// This path skips base.Activate, so the shop itself is not activated now.
				MenuManager.Instance.ActivateMenu ("PrizeWheel", onComplete);	
			}	
			else{
				base.Activate (fade, onComplete);
			}
		}		
		else {			
				base.Activate (fade, onComplete);
		} 
	}

	protected override void OnEnable(){
		base.OnEnable ();

		if(endOfYearPromo)
		{
			// The constant is false, so the promo object is always hidden.
			const bool endOfYearPromoActive = false;
			NGUITools.SetActive(endOfYearPromo, endOfYearPromoActive);		
		}

		//update Polaroid
		UpdatePolaroid (CostumeManager.Instance.CurrentCostume.PreviewImage, CostumeManager.Instance.CurrentCostume.PolaroidOffset);
	
		if (polaroid != null) {
			var screenResolution = Screen.currentResolution;
			// A ratio of 1.34 or less uses the normal anchor and anything wider uses the wide
			// anchor, e.g. 1024x768 gives 1.333 (normal) and 1920x1080 gives 1.778 (wide).
			var screenRatio = (float)screenResolution.width/(float)screenResolution.height;
			if(screenRatio <= 1.34){
				polaroid.transform.parent = normalTransform;
			}
			else {
				polaroid.transform.parent = wideTransform;
			}
		
			// Resets the local transform after reparenting so the polaroid sits exactly on the
			// chosen anchor.
			polaroid.transform.localPosition = Vector3.zero;
			polaroid.transform.localRotation = Quaternion.identity;
			polaroid.transform.localScale = Vector3.one;						
		} 

	}
	#endregion

	#region Event Handlers
	private void HandleBackButtonClickEvent (GameObject go)
	{
		var previousMenu = MenuManager.Instance.GetPreviousMenu (this);
		string menuName;
		if (previousMenu is UIWorldSelectionMenu) {
			menuName = "WorldSelection";
		} else if (previousMenu is UILevelSelectMenu) {
			menuName = "LevelSelect";
		} else if (previousMenu is UIShopMenu) {
			// When the previous menu is another shop, the history is walked back to the nearest
			// level or world selection menu.
			menuName = GetPreviousLevelOrWorldMenu (this).name;
		} else if (previousMenu is CYVATRA.LevelEditor.UI.ListingsMenu) {
			menuName = "LevelEditorCreate";
		} else {
			var lm = LevelManagerCYVATRA.Instance;			
			var lfin = lm.LastLevelFinished;
			// With a pending world unlock or a just-finished level, the player goes to world
			// selection. LastLevelFinished is cleared so the next back press goes to level
			// selection.
			if(lm.HasPendingUnlockWorld || lfin){
				lm.LastLevelFinished = false;
				menuName = "WorldSelection";
			} else {
				menuName = "LevelSelect";
			}			
		}
		MenuManager.Instance.ActivateMenu(menuName);
	}

	private void HandleAddCoinsClickEvent (GameObject go)
	{
		var nextMenu = "MoreCoins";

		var expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
		if(!expired)
		{
			nextMenu = "MoreCoinsOffer";
		}

		CameraFade.FadeOut( ()=> {
			MenuManager.Instance.ActivateMenu( nextMenu, null, MenuDeactivationType.None );

			CameraFade.FadeIn();
		});
	}

	private void HandleViewVideoClickEvent(GameObject go)
	{
		//Chartboost
		var parameters = new Dictionary<string, string>();
		parameters.Add("location", "Shop Menu");
		// The ad prompt is shown first, then the click is tracked with the earn_20000 type.
		AdsManager.ShowChartboostMenu (parameters);
		//rewardButtonClicked
		MonoBehaviourSingleton<CYVATRA.ThirdParty.SpilCYVATRA>.Instance.TrackEvent(
			"rewardButtonClicked", new Dictionary<string, string> { { "type", "earn_20000" } });
	}

	private void HandleOutfitsButtonClickEvent (GameObject go)
	{
		MenuManager.Instance.ActivateMenu("Shop");
	}

	private void HandlePowersButtonClickEvent (GameObject go)
	{
		MenuManager.Instance.ActivateMenu("ShopPowers");
	}

	private void HandleSalesButtonClickEvent (GameObject go)
	{
		MenuManager.Instance.ActivateMenu("ShopSale");
	}

	private void HandleShareOutfitButtonClickEvent (GameObject go)
	{
		var parentalGate = UIParentalGate.Instance;

		Action onPass = () => {

			// The costume image is read from streaming assets by costume id, and the attachment
			// path points into persistent data.
			var path = Application.streamingAssetsPath + "/Costumes/" + "costume_" + CostumeManager.Instance.CurrentCostume.Id + ".jpg";
			var subject = "My Dolphin Show";
			var body =  Localizer.Get("check_out_txt"); 
			var attachmentPath = Application.persistentDataPath+"/CurrentCostume.jpg";
			
			NativeSharing.OpenShareDialogueWithImage(path,attachmentPath,subject,body);
		};			
		// The share dialog opens only from onPass, that is, after the parental gate is passed.
		parentalGate.ShowIOS (false, null, null, onPass);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Returns the menu name for Android back navigation using the same branches as the back
	/// button, and every branch assigns a name.
	/// </summary>
	protected override string HandleAndroidSystemNavigation (Menu previousMenu)
	{
		string menuName = "none";
		if (previousMenu is UIWorldSelectionMenu) {
			menuName = "WorldSelection";
		}
		else if(previousMenu is UILevelSelectMenu){
			menuName = "LevelSelect";
		}
		else if (previousMenu is UIShopMenu) {
			menuName = GetPreviousLevelOrWorldMenu (this).name;
		}
		else if (previousMenu is	CYVATRA.LevelEditor.UI.ListingsMenu) {
			menuName = "LevelEditorCreate";
		} else {
			var lm = LevelManagerCYVATRA.Instance;			
			var lfin = lm.LastLevelFinished;
			if(lm.HasPendingUnlockWorld || lfin){
				lm.LastLevelFinished = false;
				menuName = "WorldSelection";
			} else {
				menuName = "LevelSelect";
			}			
		}

		return menuName;		
	}

	/// <summary>
	/// Does nothing when no polaroid sprite is assigned, otherwise applies the sprite and moves it
	/// by the costume's offset.
	/// </summary>
	public void UpdatePolaroid(SerializedSprite sprite, Vector3 offset)
	{
		if (polaroidOutfit != null) {
			polaroidOutfit.ApplySerializedSprite(sprite,false,true);
			polaroidOutfit.transform.localPosition =  offset;
		}
	}

	/// <summary>
	/// Recursive walk through menu history. A level or world selection menu is returned as is,
	/// otherwise the search recurses into its previous menu. For example, history LevelSelect,
	/// Shop, Shop returns LevelSelect.
	/// </summary>
	private Menu GetPreviousLevelOrWorldMenu (Menu menu)
	{
		Menu tempMenu=null;
		if (menu is UILevelSelectMenu || menu is UIWorldSelectionMenu) {
			return menu;
		}

		if (menu != null) {
			tempMenu = GetPreviousLevelOrWorldMenu (MenuManager.Instance.GetPreviousMenu (menu));
		}

		// A null menu ends the recursion, and the result falls back to the WorldSelection menu.
		return tempMenu != null ? tempMenu : MenuManager.Instance.GetMenu("WorldSelection");
	}

	private bool CheckIfUpdated(){
		var isNew = false;
		string[] tempVersion = new string[3];
		tempVersion = GenericPlayerSettings.Get ("bundleVersion", string.Empty).Split (new char[]{ '.' });
		string[] tempOldVersion = new string[3];
		tempOldVersion = PlayerPrefsManager.GetString ("PrizeWheel.LastVersion", "1.0.0").Split (new char[]{ '.' });

		int newPart, oldPart;
		// Parts are compared pairwise up to the shorter length, and any pair that fails to parse
		// as an integer is skipped. For example, stored 1.0.0 and bundle 1.2.0 give 2 > 0 at index
		// 1, so the method returns true and stores 1.2.0. An empty bundle version splits to one
		// empty part, fails to parse and returns false.
		for (int i = 0; i < tempOldVersion.Length && i < tempVersion.Length; i++) {
			if (int.TryParse (tempVersion [i], out newPart) && int.TryParse (tempOldVersion [i], out oldPart) && newPart > oldPart) {
				isNew = true;
				PlayerPrefsManager.SetString ("PrizeWheel.LastVersion", GenericPlayerSettings.Get ("bundleVersion", string.Empty));
				break;
			}
		}

		return isNew;
	}

	#endregion
}
