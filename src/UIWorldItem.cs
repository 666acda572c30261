/*
 * Drives one tile of the world-selection grid: it mirrors a world's lock, pending-unlock, rating
 * and coin-mode state onto stars, lock badges, saturation and a sparkle, and sends taps to the
 * matching action. UpdateData is the one refresh path. It runs on enable, one second after
 * PerformUnlock starts, and whenever a PlayerPrefsEvent carries this world's unlock key. A tap on
 * a locked, playable world starts a rewarded-video unlock behind a parental gate, opens the unlock
 * menu, or shows an editor error. A tap on an unlocked, playable world opens level select.
 */
using System.Collections.Generic;
using elbeRo.Extensions;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Level;
using CYVATRA.Shop;
using CYVATRA.Ads;
using UnityEngine;

[AddComponentMenu("CYVATRA/UI/UIWorldItem")]

public sealed class UIWorldItem : UIGridItem
{
    [SerializeField]
    WorldCYVATRA world = null;
    [SerializeField]
    UIWorldSelectionGrid worldSelection;
    [SerializeField]
    ParticleSystem burstEffect;
    [SerializeField]
    ParticleSystem sparkle;
    [SerializeField]
    GameObject elementEarlyUnlock;
    [SerializeField]
    GameObject elementStars;
    [SerializeField]
    GameObject elementUnlock;
    [SerializeField]
    UISprite star1Sprite;
    [SerializeField]
    UISprite star2Sprite;
    [SerializeField]
    UISprite star3Sprite;
    [SerializeField]
    GameObject earlyUnlockViaAd;

    public WorldCYVATRA World
    {
        get { return world; }
    }

    Coroutine performUnlockCoroutine;

    List<string> restrictedLanguages = new List<string>();
    /// <summary>
    /// Local y of elementUnlock, captured in Awake before UpdateData can move it to 0.
    /// </summary>
    float elementUnlockOriginialOffsetY;

    /// <summary>
    /// True when the world has no language restriction, or when the current language is in
    /// restrictedLanguages; the video unlock route and the ad badge depend on it.
    /// </summary>
    public bool EarlyUnlockViaVideoForLanguageActive
    {
        get { return !World.UnlockRestrictLanguages || restrictedLanguages.Contains(Localizer.Instance.CurrentLanguage); }
    }

    protected override void Awake()
    {
        base.Awake();

        if (elementUnlock)
        {
            elementUnlockOriginialOffsetY = elementUnlock.transform.localPosition.y;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Refreshes first so the tile is right even if prefs changed while it was disabled; from
        // then on the listener keeps it current.
        UpdateData();
        EventSystem.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);
    }

    protected override void OnDisable()
    {
        // Stops a running unlock animation so it cannot call UpdateData on a disabled tile, and
        // removes the listener added in OnEnable.
        if (performUnlockCoroutine != null)
        {
            performUnlockCoroutine.KillCoroutine();
            performUnlockCoroutine = null;
        }

        EventSystem.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsChanged);

        base.OnDisable();
    }

    public void OnClick()
    {
        if (!world)
        {
            Debug.LogError("UIWorldItem.OnClick: no world set!");
            return;
        }

        // A locked but playable world takes one of three unlock routes; the later branches are
        // reached only when this case does not apply.
        if (!world.IsUnlocked && world.IsPlayable)
        {
            if (World.UnlockViaVideo && EarlyUnlockViaVideoForLanguageActive)
            {
                bool isBonusWorld = world.WorldType == WorldCYVATRA.Type.Bonus;
                // Bonus world ids are shifted down by 89 for labels and tracking, e.g. Id 92
                // becomes 3, giving "Unlock Bonus World 3" and "BW3".
                int wId = isBonusWorld ? (world.Id - 89) : world.Id;
                string worldString = isBonusWorld ? "Unlock Bonus World " + wId : "Unlock World " + wId;

                // The ad is requested only after the parental gate callback runs; the reward click
                // is tracked in that same callback, whatever the ad's result.
                MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("EarlyUnlockWorld", false, null, null, delegate
                {
                    AdsManager.ShowRewardedVideo(delegate (bool success)
                        {
                            if (success)
                            {
                                // The unlock is only marked as pending here; PerformUnlock later
                                // clears the flag. WorldBoughtEvent is a pooled object carrying
                                // the world id to listeners.
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.PendUnlockWorld(world);

                                Debug.Log("[WORLD][" + world.Id + "][UNLOCKED] - via advertisements");

                                WorldBoughtEvent worldUnlocked = ObjectPoolManager.CreateObject<WorldBoughtEvent>();
                                worldUnlocked.Id = world.Id;
                                EventSystem.Instance.SendEvent(worldUnlocked);
                            }
                        },
                       AdLocation.Edit_Button, true,
                       new Dictionary<string, object>{
                                { "location", worldString }
                       }, true, null
                    );

                    string location = (isBonusWorld ? "BW" : "W") + wId;
                    MonoBehaviourSingleton<CYVATRA.ThirdParty.DaltavikCYVATRA>.Instance.TrackRewardButtonClick(location);
                });
            }
            else if (world.WorldType != WorldCYVATRA.Type.LevelEditor)
            {
                // The target world is stored on the level manager first, so it is in place when
                // the WorldUnlock menu activates.
                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.worldToUnlock = world;
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("WorldUnlock");
            }
            else
            {
                // Level editor worlds cannot be unlocked from this tile; a localized message key
                // is shown instead.
                MonoBehaviourSingleton<ErrorMessageDialogue>.Instance.Show("condition_unlock_editor_txt", "OK");
            }
        }
        else if (world.IsUnlocked && world.IsPlayable && world.WorldType != WorldCYVATRA.Type.LevelEditor)
        {
            // The sparkle marks the next world to play, so it is turned off once the player
            // enters; CurrentWorld is set before LevelSelect opens.
            EnableSparkle(false);
            MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.CurrentWorld = world;
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelSelect");
        }
        else if (world.WorldType == WorldCYVATRA.Type.CoinMode)
        {
            // Reached only when the coin mode world is not both unlocked and playable.
            CoinModeLevel.TryStartCoinMode();
        }
        else if (world.Id == 909)
        {
            string url = string.Empty;
            url = "https://play.google.com/store/apps/details?id=com.example.mydolphinshow";

            // Opening the store page and setting SuppressRateTheAppDialog both wait for the
            // parental gate to pass.
            MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("RateApp", false, null, null, delegate
            {
                TryTrackRateUsClick();
                Application.OpenURL(url);
                PlayerPrefsManager.SetBool("SuppressRateTheAppDialog", true);
            });
        }
    }

    void TryTrackRateUsClick()
    {
    }

    public override void UpdateData()
    {
        base.UpdateData();

        if (!world)
        {
            Debug.LogError("UIWorldItem.UpdateData: no world set!");
            return;
        }

        bool isUnlocked = world.IsUnlocked;
        bool isPending = world.IsPendingUnlock;

        WorldCYVATRA lastUnlockedWorld = MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.GetLastUnlockedWorld();
        // True only for the world GetLastUnlockedWorld returns, and only while neither this world
        // nor any other has an unlock pending, so no sparkle shows during an unlock.
        bool isFirstLocked = !isPending && !MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.HasPendingUnlockWorld && lastUnlockedWorld == world;

        // The coin mode world instead sparkles when coin mode is available and the world is
        // unlocked and not pending.
        if (World == LevelManagerCYVATRA.CoinModeWorld)
        {
            isFirstLocked = !isPending && CoinModeLevel.IsCoinModeAvailable && isUnlocked != false && !isPending;
        }

        EnableSparkle(isFirstLocked);

        if (elementStars)
        {
            // Stars show only for unlocked worlds, and the lock badges only for locked ones.
            NGUITools.SetActive(elementStars, isUnlocked);
        }

        if (elementUnlock)
        {
            NGUITools.SetActive(elementUnlock, !isUnlocked);
        }

        if (elementEarlyUnlock)
        {
            NGUITools.SetActive(elementEarlyUnlock, !isUnlocked);
        }

        if (isUnlocked)
        {
            if (star1Sprite)
            {
                // Star n is coloured when Rating exceeds n-1; a rating of 2 colours stars 1 and 2
                // and leaves star 3 grey.
                star1Sprite.spriteName = world.Rating > 0 ? "Star_Small_Color" : "star_small_grey";
            }

            if (star2Sprite)
            {
                star2Sprite.spriteName = world.Rating > 1 ? "Star_Small_Color" : "star_small_grey";
            }

            if (star3Sprite)
            {
                star3Sprite.spriteName = world.Rating > 2 ? "Star_Small_Color" : "star_small_grey";
            }
        }
        else if (elementUnlock)
        {
            // Locked tiles pin elementUnlock to local y 0, keeping its x and z.
            elementUnlock.transform.localPosition = new Vector3(elementUnlock.transform.localPosition.x, 0f, elementUnlock.transform.localPosition.z);
        }

        // Saturation 0 greys out locked or pending worlds; the coin mode world is also greyed
        // while coin mode is unavailable.
        float sat = !isUnlocked || isPending ? 0f : 1f;

        if (World == LevelManagerCYVATRA.CoinModeWorld)
        {
            sat = (CoinModeLevel.IsCoinModeAvailable == false || isUnlocked == false || isPending == true) ? 0f : 1f;
        }

        gameObject.SetSaturation(sat);

        if (elementUnlock)
        {
            // Saturation is applied to the whole tile first, so the lock badge is then set back to
            // full colour to stay vivid on a greyed tile.
            elementUnlock.SetSaturation(1);
        }

        // When video unlock applies, the generic early-unlock element is hidden for video-unlock
        // worlds and the ad badge shows only while the world is locked.
        if (EarlyUnlockViaVideoForLanguageActive)
        {
            if (elementEarlyUnlock != null)
            {
                if (World.UnlockViaVideo)
                {
                    NGUITools.SetActive(elementEarlyUnlock, false);
                }
            }
            if (earlyUnlockViaAd != null && World.UnlockViaVideo && !isUnlocked)
            {
                NGUITools.SetActive(earlyUnlockViaAd, true);
            }
            else
            {
                NGUITools.SetActive(earlyUnlockViaAd, false);
            }
        }
        else
        {
            // Without the language condition the ad badge stays hidden for every world.
            if (earlyUnlockViaAd != null)
            {
                NGUITools.SetActive(earlyUnlockViaAd, false);
            }
        }
    }

    public void PerformUnlock()
    {
        // Killing the previous run keeps two unlock animations from overlapping and refreshing out
        // of order.
        if (performUnlockCoroutine != null)
        {
            performUnlockCoroutine.KillCoroutine();
            performUnlockCoroutine = null;
        }

        performUnlockCoroutine = Coroutine.Create(WaitAndPlayUnlock(delay: 1f));
    }

    /// <summary>
    /// Sound and burst play at once and IsPendingUnlock is cleared before the wait, so the refresh
    /// after the delay restores saturation; the chosen costume's sound replaces the default one
    /// when a costume is set.
    /// </summary>
    System.Collections.IEnumerator WaitAndPlayUnlock(float delay)
    {
        if (world)
        {
            if (CostumeManager.Instance.CurrentCostume)
            {
                AudioManager.PlayOneShot(CostumeManager.Instance.CurrentCostume.CostumePrefab.Choose);
            }
            else
            {
                AudioManager.Play("levelUnlock");
            }

            if (burstEffect)
            {
                burstEffect.Play();
            }

            world.IsPendingUnlock = false;

            yield return new WaitForSeconds(delay);

            UpdateData();
        }
        else
        {
            Debug.LogWarning("UIWorldItem: unlock - world not set!");
        }
    }

    public void EnableSparkle(bool enable)
    {
        if (sparkle)
        {
            if (enable)
            {
                sparkle.Play();
            }
            else
            {
                sparkle.Stop();
            }

            // Emission is toggled along with Play/Stop.
            sparkle.EnableEmission(enable);
        }
    }

    void HandlePlayerPrefsChanged(PlayerPrefsEvent @event)
    {
        // Matches the unlock key for this world only, e.g. Id 5 listens for "WorldUnlocked5".
        if (@event.Key == "WorldUnlocked" + World.Id)
        {
            UpdateData();
        }
    }
}
