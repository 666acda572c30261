/*
 * Shows the prize wheel's reward and offers an optional video for another free spin. SetReward
 * stores the sprite and coin amount, and OnActivate applies them when the menu opens. A
 * PlayerPrefs flag decides whether the video button shows. When it is hidden, the continue button
 * is shifted to x = 0. The original position is remembered so it can be restored later.
 */
using UnityEngine;
using System;

public class UIPrizeWheelReward : UIMDSMenu
{
	[SerializeField]
	UISprite rewardSprite;

	[SerializeField]
	UILabel rewardLabel;

	[SerializeField]
	GameObject continueButton;

	[SerializeField]
	GameObject viewVideoButton;

	/// <summary>
	/// PlayerPrefs keys, also read by UIPrizeWheelSplashTransition to decide whether the wheel is
	/// shown.
	/// </summary>
	public static string FreeSpinAvailableKey = "PrizeWheelFreeSpinAvailable";
	public static string FreeSpinButtonActiveKey = "PrizeWheelFreeSpinButtonActive";

	[NonSerialized]
	public string NextMenuName = "MainMenu";

	UIAtlas targetRewardSpriteAtlas;
	string targetRewardSpriteName;
	bool targetShowCoinAmount;
	int targetCoinAmount;
	/// <summary>
	/// Vector3.zero means no position has been captured yet. A button really placed at the origin
	/// is treated as uncaptured.
	/// </summary>
	Vector3 continueButtonPosition = Vector3.zero;

	void Awake()
	{
		base.Awake();
		// Specify that we'll be changing the dimensions of the sprite
		rewardSprite.type = UIBasicSprite.Type.Tiled;

		if(continueButton != null)
		{
			UIEventListener.Get(continueButton).onClick = HandleContinueButtonPressed;
			continueButtonPosition = continueButton.transform.position;
		}

		if(viewVideoButton != null)
		{
			UIEventListener.Get(viewVideoButton).onClick = HandleViewVideoButtonPressed;
		}
	}

	/// <summary>
	/// Must be called before activation; OnActivate reads the stored atlas without a null check.
	/// </summary>
	public void SetReward(UIAtlas atlas, string spriteName, bool showCoinAmount, int coinAmount = 0)
	{
		targetRewardSpriteAtlas = atlas;
		targetRewardSpriteName = spriteName;
		targetShowCoinAmount = showCoinAmount;
		targetCoinAmount = coinAmount;
	}

	void HandleContinueButtonPressed(GameObject go)
	{
		MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(NextMenuName, null, MenuDeactivationType.Deactivate);
	}
		
	void HandleViewVideoButtonPressed(GameObject go)
	{
		if(PlayerPrefsManager.GetBool(FreeSpinButtonActiveKey))
		{
			UIParentalGate parentalGate = MonoBehaviourSingleton<UIParentalGate>.Instance;
			System.Action onFinishVideo = () =>
			{
				viewVideoButton.SetActive(false);
				// Records the current spot before centering, so a later OnActivate with the flag
				// on puts the button back there.
				continueButtonPosition = continueButton.transform.position;
				continueButton.transform.position = new Vector3(0f, continueButtonPosition.y, continueButtonPosition.z);
				AdsManager.ShowSpinVideo(null);
			};
			parentalGate.Show(false, null, null, onFinishVideo, null);
		}
	}

	protected override void OnActivate ()
	{
		base.OnActivate();
		rewardSprite.atlas = targetRewardSpriteAtlas;
		rewardSprite.spriteName = targetRewardSpriteName;
		// The sprite is sized to its atlas entry's own pixel size; the Tiled type set in Awake
		// allows these dimensions.
		rewardSprite.width = targetRewardSpriteAtlas.GetSprite(targetRewardSpriteName).width;
		rewardSprite.height = targetRewardSpriteAtlas.GetSprite(targetRewardSpriteName).height;

		rewardLabel.enabled = targetShowCoinAmount;
		if(targetShowCoinAmount)
			rewardLabel.text = targetCoinAmount.ToString();

		if(PlayerPrefsManager.GetBool(FreeSpinButtonActiveKey))
		{
			viewVideoButton.SetActive(true);
			if(continueButtonPosition != Vector3.zero)
				continueButton.transform.position = continueButtonPosition;
		}
		else
		{
			viewVideoButton.SetActive(false);
			// Captures the position only if none is stored. Repeated activations then keep
			// centering from the same original y and z.
			continueButtonPosition = (continueButtonPosition == Vector3.zero) ? continueButton.transform.position : continueButtonPosition;

			continueButton.transform.position = new Vector3(0f, continueButtonPosition.y, continueButtonPosition.z);
		}
	}
}
