/*
 * Shows the prize wheel's state outside its menu: a countdown label while the cooldown stored by
 * UIPrizeWheel runs, and a spin button with particles once a spin is available or a free spin is
 * stored. While ready, its wheel makes one eased full turn, rests for rotationCooldownDuration,
 * and repeats. Clicking when allowed records the current menu as the reward screen's next menu and
 * opens the target screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIPrizeWheelCountdown : CachedMonoBehaviour 
{
    [SerializeField]
    private Transform wheel;
    [SerializeField]
    private UILabel labelCountdown;
    [SerializeField]
    private UILabel labelTimeRemaining;
    [SerializeField]
    private GameObject spinNowButton;
    [SerializeField]
    private GameObject particles;
    [SerializeField]
    private string targetScreenName;
    [SerializeField]
    private string rewardScreenName;
    [SerializeField]
    private float rotationTargetDuration;
    [SerializeField]
    private float rotationCooldownDuration;

    /// <summary>
    /// Minutes before the very first spin, written once on first run.
    /// </summary>
    private float initialDelay = 5f;

    /// <summary>
    /// Minutes between spins; UIPrizeWheel.RotateWheel adds this to the current time.
    /// </summary>
    public static float CooldownMinutes = 45;

    private float rotationProgress;

    private float cooldownProgress;

    private bool isCoolingDown;
    private bool isReady;

    private UIPrizeWheelReward rewardScreen;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = HandleButtonPressed;
        rewardScreen = (UIPrizeWheelReward)MonoBehaviourSingleton<MenuManager>.Instance.GetMenu(rewardScreenName);

        // On first run the cooldown is set initialDelay minutes ahead, under the same key string
        // as UIPrizeWheel.TimeStampKey, so the first spin waits.
        bool isFirstTime = PlayerPrefsManager.GetBool("SpinWheelIsFirstTime", true);

        if(isFirstTime)
        {
            DateTime time = DateTime.Now;
            time = time.AddMinutes(initialDelay);
            PlayerPrefsManager.SetObject("PrizeWheelCooldownTimeStamp", time);
            PlayerPrefsManager.SetBool("SpinWheelIsFirstTime", false);
        }
    }

    void Update()
    {
        // When not ready, only the rest timer runs, so the turn animation starts only after a full
        // rest.
        if (!isCoolingDown && isReady)
        {
            rotationProgress += Time.deltaTime;

            if (rotationProgress > rotationTargetDuration)
            {
                rotationProgress = 0;
                wheel.rotation = Quaternion.identity;
                isCoolingDown = true;
            }
            else
            {
                // SmoothStep eases the turn from 0 to -360 degrees, slowly at both ends.
                wheel.rotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, -360, rotationProgress / rotationTargetDuration));
            }
        }
        else
        {
            cooldownProgress += Time.deltaTime;

            if (cooldownProgress > rotationCooldownDuration)
            {
                cooldownProgress = 0;
                isCoolingDown = false;
            }
        }

        // Refreshing the label every frame also keeps isReady current for clicks.
        UpdateLabel();
    }

    void OnEnable()
    {
        UpdateLabel();
        wheel.rotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, -360, rotationProgress / rotationTargetDuration));
    }

    private void HandleButtonPressed(GameObject go)
    {
        // A click works when the timer allows a spin and the button is ready, or at any time a
        // free spin is stored.
        if ((UIPrizeWheel.IsWheelAvailable() && isReady) || PlayerPrefsManager.GetBool(UIPrizeWheelReward.FreeSpinAvailableKey))
        {
            GoogleAnalyticsCYVATRA.Analytics.LogEvent("free spin", "free spin", "free spin", 0);

            rewardScreen.NextMenuName = MonoBehaviourSingleton<MenuManager>.Instance.currentMenu.name;
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(targetScreenName, null);
        }
    }

    private void UpdateLabel()
    {
        if (UIPrizeWheel.IsWheelAvailable() || PlayerPrefsManager.GetBool(UIPrizeWheelReward.FreeSpinAvailableKey))
        {
            if (labelCountdown.enabled)
                labelCountdown.enabled = false;

            if (labelTimeRemaining.enabled)
                labelTimeRemaining.enabled = false;

            if (!spinNowButton.activeSelf)
                spinNowButton.SetActive(true);

            if (!particles.IsActive())
                particles.SetActive(true);

            // The free spin button flag is set only when the timer allows a spin, not for a stored
            // free spin alone.
            if (UIPrizeWheel.IsWheelAvailable())
                PlayerPrefsManager.SetBool(UIPrizeWheelReward.FreeSpinButtonActiveKey, true);

            isReady = true;
        }
        else
        {
            if (!labelCountdown.enabled)
                labelCountdown.enabled = true;

            if (!labelTimeRemaining.enabled)
                labelTimeRemaining.enabled = true;

            if (spinNowButton.activeSelf)
                spinNowButton.SetActive(false);

            if (particles.IsActive())
                particles.SetActive(false);

            string text = Localizer.Get("free_spin_in_time_txt");

            text = text.Substitute(new System.Collections.Generic.Dictionary<string, string> { { "{TIME}", UIPrizeWheel.GetRemainingTime() } });

            labelTimeRemaining.text = text;

            isReady = false;
        }
    }

    private IEnumerator WaitAndUpdateLabel()
    {
        yield return new WaitForSeconds(60);

        UpdateLabel();
    }
}
