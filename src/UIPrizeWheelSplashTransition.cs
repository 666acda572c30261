/*
 * Sends the splash screen to the prize wheel when a wheel spin or a saved free spin is available.
 */
using UnityEngine;

public class UIPrizeWheelSplashTransition : MonoBehaviour
{
	[SerializeField]
	UIPrizeWheel prizeWheelMenu;

	UISplashScreen splashScreen;

	// Use this for initialization
	void Start ()
	{
		splashScreen = GetComponent<UISplashScreen>();

		if(UIPrizeWheel.IsWheelAvailable() || PlayerPrefsManager.GetBool(UIPrizeWheelReward.FreeSpinAvailableKey))
			splashScreen.nextMenu = prizeWheelMenu;
	}
}
