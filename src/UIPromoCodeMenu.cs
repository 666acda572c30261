/*
 * Lets the player type a code and, when it matches the one fixed code, grants 300000 coins, stores
 * a redeemed flag through CloudSave and fades to a success screen; any other input clears the
 * field and shows the error label. Awake wires the two buttons and a MenuSwitchEvent listener.
 * InitMenuElements runs in Awake and again whenever this menu is the one switched to, choosing the
 * enter-code or already-used screen from the same cloud flag. The submit button calls
 * codeInput.Submit instead of the handler, and HandleCodeInputSubmitEvent is public and not
 * subscribed in this class.
 */
using UnityEngine;
using CYVATRA;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.UI.Window;

/// <summary>
/// Menu to redeem a promotional code.
/// </summary>
public class UIPromoCodeMenu : UIMDSMenu
{
	#region Serialized Inspector Properties
	[SerializeField]
	[Header("Buttons")]
	private GameObject backButton;
	
	[SerializeField]
	private GameObject submitButton;

	[SerializeField]
	[Header("Labels")]
	private GameObject errorLabel;

	[Header("Inputs")]
	[SerializeField]
	private UIInput codeInput;

	[SerializeField]
	[Header("Sub Screens")]
	private GameObject enterCodeScreen;

	[SerializeField]
	private GameObject successScreen;

	[SerializeField]
	private GameObject alreadyUsedScreen;

	[SerializeField]
	[Header("Misc")]
	private GoogleAnalyticsV3 googleAnalytics;
	#endregion

	#region Mono Overrides
	protected override void Awake ()
	{
		base.Awake ();
		if (backButton) {
			UIEventListener.Get (backButton).onClick = HandleBackButtonClickEvent;
		}

		if (submitButton) {
			UIEventListener.Get (submitButton).onClick = HandleSubmitButtonClickEvent;
		}

		// Add listener for games object events.
		Singleton<EventSystem>.Instance.AddListener<MenuSwitchEvent> (HandleMenuSwitchEvent);

		InitMenuElements ();
	}
	#endregion

	#region Event Handlers
	private void HandleMenuSwitchEvent (MenuSwitchEvent e)
	{
		// Every menu switch reaches this listener, so it re-initialises only when this menu is the
		// target.
		if (e.Menu == this) {
			InitMenuElements ();
		}
	}

	private void HandleBackButtonClickEvent (GameObject go)
	{
		MenuHistory.Instance.NavigateBack(null);
	}

	private void HandleSubmitButtonClickEvent (GameObject go)
	{
		codeInput.Submit();
	}

	public void HandleCodeInputSubmitEvent(){
		//Get code input string
		var code = codeInput.value;

		// Exact string match, so leading or trailing spaces make the code fail.
		if (code == "114499"){
			codeInput.enabled = false;

			//give the user currency
            LocalPlayer.AddCredits(300000, MoneyType.Coin, "-1", "2");

			//mark this code as already used
			CYVATRA.CloudSave.SetBool("RedeemedCode.114499", true, (target, cloud) => target || cloud);

			if (googleAnalytics)
				googleAnalytics.LogEvent("PromotionCode", "Used", "Promocode 1 used", 1);
			
			AudioManager.Play("Gaming-Add Point");
			// The screens are swapped inside the fade-out callback, so the change happens while
			// the screen is faded, and fade-in starts only afterwards.
			CameraFade.FadeOut(()=>{
				NGUITools.SetActive(alreadyUsedScreen, false);
				NGUITools.SetActive(successScreen, true);
				NGUITools.SetActive(enterCodeScreen, false);
				CameraFade.FadeIn();
			});

			return;
		} 

		//show error message
		codeInput.value = string.Empty;
		// The error label stays visible until InitMenuElements hides it on the next switch to this
		// menu.
		NGUITools.SetActive(errorLabel, true);
	}
	#endregion

	#region Private Methods
	private void InitMenuElements ()
	{
		NGUITools.SetActive (errorLabel, false);

		// Merging with local || cloud means a true value on either side wins, and false is the
		// default when nothing is stored.
		var redeemed = CYVATRA.CloudSave.GetBool("RedeemedCode.114499", (local, cloud) => local || cloud, false);
		if (redeemed) {
			NGUITools.SetActive(alreadyUsedScreen, true);
			NGUITools.SetActive(successScreen, false);
			NGUITools.SetActive(enterCodeScreen, false);
		}
		else {
			NGUITools.SetActive(alreadyUsedScreen, false);
			NGUITools.SetActive(successScreen, false);
			NGUITools.SetActive(enterCodeScreen, true);
		}
	}
	#endregion
}
