/*
 * Points the splash screen on to the prize wheel menu when the cooldown has expired or a free spin
 * is flagged; otherwise its next menu stays as set.
 */
using UnityEngine;

namespace CYVATRA.UI.PrizeWheel
{
    public class PrizeWheelSplashTransition : MonoBehaviour
    {
        [SerializeField] private PrizeWheel prizeWheelMenu;

        private UISplashScreen splashScreen;

        void Start()
        {
            splashScreen = GetComponent<UISplashScreen>();

            if (PrizeWheel.IsWheelAvailable() || PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey))
            {
                splashScreen.nextMenu = prizeWheelMenu;
            }
        }
    }
}
