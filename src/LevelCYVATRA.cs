/*
 * Represents one playable level as a Unity component. It holds the level's inspector settings and
 * its saved progress (stars, best score, unlock state, tries), all stored under keys that end with
 * the level id. It also holds clones of the trickset prefabs that the level plays through in
 * order. Awake clones the prefabs under this object, and GetNextTrickset and GetTricksetAt then
 * move through the clones with a shared cursor. Activate resets the per-run flags and starts the
 * intro, or the free show for the custom level. SaveScore then turns the result into coins and
 * stars, at most once per activation.
 */
using CYVATRA;
using CYVATRA.LevelEditor;
using CYVATRA.UI;
using CYVATRA.PowerUp;
using CYVATRA.UI.Dialogues;

using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Legacy.NGUIExtensions.Base;

[AddComponentMenu("CYVATRA/Level/LevelCYVATRA")]
public class LevelCYVATRA : CachedMonoBehaviour, IWorldLevel<LevelCYVATRA, WorldCYVATRA>, ILevel {
    [SerializeField]
    private string title;
    [SerializeField]
    private string description;
    [SerializeField]
    private int id;
    [SerializeField]
    private bool isUnlocked;
    [SerializeField]
    private bool isVisible;
    [HideInInspector, SerializeField]
    private string scene;
    [SerializeField]
    private AudioObject backgroundMusic = null;
    public LevelType levelType = LevelType.Regular;
    public Texture2D previewImage;
    public bool isNew;
    public Trickset[] orderedTricksets;
    public int neededStars = 0;
    public int unlockCosts = 0;
    public float audienceTimeBonus = 5f;
    [SerializeField]
    private int audienceSatisfaction = 65;
    [SerializeField]
    private SerializedSprite uniquePropSprite;
    [SerializeField]
    private SerializedSprite backgroundSprite;
    [SerializeField]
    private bool showChartboostAd;
    public string charboostLocation;
    [SerializeField, EnumFlagMaskAttribute]
    public ContentFlag contentFlag = (ContentFlag)(~0);
    [SerializeField, EnumFlagMaskAttribute]
    public ContentFlag contentFlagShowIntro = (ContentFlag)(~0);
    /// <summary>
    /// Cursor into orderedTricksetInstances. GetNextTrickset advances it and GetTricksetAt moves
    /// it; rebuilding the instances leaves it where it was.
    /// </summary>
    private int nextIndex;
    [HideInInspector]
    public ArrayList orderedTricksetInstances = new ArrayList();
    
    public int Id { get { return id; } }
    public string Scene { get { return scene; } set { scene = value; } }
    public WorldCYVATRA World {
        get {
            return LevelManagerCYVATRA.Instance.GetWorldFromLevel(this);
        }
        set { }
    }

    public string Title { get { return title; } }
    
     public int WonStars {
        // The read resolver takes the larger of the local and cloud values, and the write resolver
        // keeps the larger of the new value and the cloud value.
        get { return CYVATRA.CloudSave.GetInt("LevelStars" + Id, (local, cloud) => Mathf.Max(local, cloud), 0); }
        set { CYVATRA.CloudSave.SetInt("LevelStars" + Id, value, (target, cloud) => Mathf.Max(target, cloud)); }
    }
    /// <summary>
    /// True once at least one star has been stored for this id.
    /// </summary>
    public bool IsFinished { get { return WonStars >= 1; } }
    public bool IsPendingUnlock {
        get { return PlayerPrefsManager.GetBool("IsPendingUnlock" + Id, false); } 
        set { PlayerPrefsManager.SetBool("IsPendingUnlock" + Id, value); }
    }
    public bool ShouldPerformUnlockSequence {
        // Defaults to true, so a level that has never stored this key reports that its unlock
        // sequence should run.
        get { return PlayerPrefsManager.GetBool("ShouldPerformUnlockSequence" + Id, true); }
        set { PlayerPrefsManager.SetBool("ShouldPerformUnlockSequence" + Id, value); }
    }
    public int WonScore {
        get { return CYVATRA.CloudSave.GetInt("LevelScore" + Id, (local, cloud) => Mathf.Max(local, cloud), 0); }
        set { CYVATRA.CloudSave.SetInt("LevelScore" + Id, value, (target, cloud) => Mathf.Max(target, cloud)); }
    }
    public int NumTries {
        get { return PlayerPrefsManager.GetInt("LevelTries" + Id, 0); }
        set { PlayerPrefsManager.SetInt("LevelTries" + Id, value); }
    }
    public bool ShouldShowAds {
        // Falls back to the inspector ad flag until a per-level value has been saved.
        get { return PlayerPrefsManager.GetBool("LevelShouldShowAds" + Id, showChartboostAd); }
        set { PlayerPrefsManager.SetBool("LevelShouldShowAds" + Id, value); }
    }
    public bool IsLastLevel { get { return World.LastLevel.Id == Id; } }
    /// <summary>
    /// Counts only levels that are not LevelCYVATRAComingSoon. For a world [A, ComingSoon, B], B
    /// gets index 1. Returns -1 when the id is not in the world.
    /// </summary>
    public int IndexInWorld {
        get {
            int index = 0;
            for (int i = 0; i < World.Level.Length; i++) {
                if (World.Level[i].Id == Id) {
                    return index;
                }
                else if (!(World.Level[i] is LevelCYVATRAComingSoon)) {
                    index++;
                }
            }
            return -1;
        }
    }

    public bool IsUnlocked {
        get 
        {
            // The inspector flag unlocks the level whatever is saved. Saved values are merged with
            // OR, so an unlock on either the local or the cloud side counts.
            return isUnlocked || CYVATRA.CloudSave.GetBool("LevelUnlocked" + Id, (local, cloud) => local || cloud, false);
        }
        set { 
            CYVATRA.CloudSave.SetBool("LevelUnlocked" + Id, value, (target, cloud) => target || cloud);
            // Locking a level also clears its pending-unlock flag.
            if (!value) {
                IsPendingUnlock = false;
            }
        }
    }
    public int AudienceSatisfaction {
        get { return audienceSatisfaction; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // Builds the trickset clones on Awake, so they exist before Activate or any trickset
        // lookup.
        InstantiateOrderedTricksetsInstances();
    }

    //Instanciate the orderedTrickset prefab and save theirs references in a list
    public void InstantiateOrderedTricksetsInstances()
    {
        // clean list
        for ( int i = 0; i < orderedTricksetInstances.Count; ++i )
            GameObject.Destroy( orderedTricksetInstances[i] as GameObject );
        orderedTricksetInstances.Clear();
        
        // remove empty entries the inspector may leave in the array
        orderedTricksets = orderedTricksets.Where( x => x!= null).ToArray();
        int count = orderedTricksets.Length;
        for (int i = 0; i < count; i++)
        {
            Trickset trick = orderedTricksets[i];

            if (trick)
            {
                InstantiateTrick(orderedTricksetInstances, trick);
            }
        }
    }
    
    //returns the next trick in game and increase nextIndex value by one if there is one
    public GameObject GetNextTrickset()
    {
        // Returns null once the cursor has passed the last instance, and the cursor stays there.
        if(nextIndex < orderedTricksetInstances.Count)
        {
            return (GameObject)orderedTricksetInstances[nextIndex++];
        }
        return null;
    }
    
    //returns the trick in the desired index, and set nextIndex value to index ( nextIndex == index )
    public GameObject GetTricksetAt(int index)
    {
        if(index < orderedTricksetInstances.Count)
        {
            // Moves the cursor to the index itself, so a later GetNextTrickset returns this same
            // trickset again before moving on.
            nextIndex = index;
            return (GameObject)orderedTricksetInstances[index];
        }
        return null;
    }

    public int PreviousWonStars {
        get; private set;
    }
    
    /// <summary>
    /// The level is visible only when the inspector flag is set and its content flags are enabled.
    /// </summary>
    public bool IsVisible { get { return CYVATRAGame.IsContentEnabled(contentFlag) && isVisible; } }

    public bool HasNewRecord { get; private set; }
    public bool HasBonus { get; private set; }
    public bool IsDirty { get; private set; }
    public int NumberOfFinishedTricks { get; private set; }

    /// <summary>
    /// Counts the configured prefabs. After Awake has removed nulls, this matches the number of
    /// instances.
    /// </summary>
    public int NumberOfTotalTricks { get { return orderedTricksets.Length; } }

    /// <summary>
    /// Zero or a negative neededStars means there is no star requirement.
    /// </summary>
    public bool HasEnoughStars { get { return neededStars <= 0 || CYVATRA.LocalPlayer.HasEnoughCredits(neededStars, MoneyType.Stars); } }
    public bool IsEventShow { get { return levelType == LevelType.EventShow; } }
    public virtual bool IsComingSoon { get { return false; } }

    public SerializedSprite UniquePropSprite { get { return uniquePropSprite; } }
    public SerializedSprite BackgroundSprite { get { return backgroundSprite; } }
    public int NextTrickIndex { get { return nextIndex; } }
    
    [HideInInspector, SerializeField]
    bool isTestMode;
    public bool IsTestMode { get { return isTestMode; } set { isTestMode = value; } }
    
    [HideInInspector, SerializeField]
    bool isOwnedByPlayer;
    public bool IsOwnedByPlayer { get { return isOwnedByPlayer; } set { isOwnedByPlayer = value; } }

    public AudioObject BackgroundMusic {
        get { return backgroundMusic; }
        set { backgroundMusic = value; }
    }

    /// <summary>
    /// Starts a run. IsDirty lets the next SaveScore pay out. PreviousWonStars snapshots the stars
    /// from before this run, so bonus coins go only to stars reached for the first time. The custom
    /// level in test mode neither starts the intro nor opens the PreShow menu.
    /// </summary>
    public void Activate() {
        IsDirty = true;
        HasNewRecord = false;
        HasBonus = false;
        PreviousWonStars = WonStars;
        if (Id != LevelManagerCYVATRA.Instance.CustomLevel.Id) {
            Coroutine.Create(WaitAndStartIntro(), true);
        }
        else if (!LevelManagerCYVATRA.Instance.CustomLevel.IsTestMode) {
            // For the custom level outside test mode, moves the trainer into place and opens the
            // PreShow menu. The music and the free show start in the menu callback.
            TrainerFemale.Instance.cachedTransform.position = new Vector3(0, 50f, 12.5f);
            MenuManager.Instance.ActivateMenu("PreShow", delegate(Menu m) {
                if (backgroundMusic) {
                    AudioManager.Play(backgroundMusic);
                }
                FreeShow.Instance.StartShow();               
            }, MenuDeactivationType.Deactivate);
        }
    }

    IEnumerator WaitAndStartIntro() {
        // Offers the double-jump and parachute powerups only for level ids at or above the
        // FreePromotion threshold. The intro then follows after a 0.1 second wait.
        if (id >= PowerUpManager.Instance.FreePromotion) {
            var doubleJump = PowerUpManager.Instance.GetPowerUp(PowerUp.DoubleJump);
            var parachute = PowerUpManager.Instance.GetPowerUp(PowerUp.Parachute);
            PowerUpDialogue.Instance.Show(doubleJump, parachute, false);
        }
        yield return new WaitForSeconds(0.1f);
        StartIntro();
        MenuManager.Instance.ActivateMenu("PreShow", null, MenuDeactivationType.Deactivate);
        if (backgroundMusic) {
            AudioManager.Play(backgroundMusic);
        }
    }

    void StartIntro() {
        // contentFlagShowIntro decides whether PlayMaker state machines receive introRun or
        // introSkip.
        if (CYVATRAGame.IsContentEnabled(contentFlagShowIntro)) {
            Debug.Log("Broadcasting introRun event to Playmaker...");
            PlayMakerFSM.BroadcastEvent("introRun");
        }
        else {
            Debug.Log("Broadcasting introSkip event to Playmaker...");
            PlayMakerFSM.BroadcastEvent("introSkip");
        }
    }
    
    public void OnFinishedTrickset(Trickset trick) {
        // Activate does not reset this count.
        NumberOfFinishedTricks++;
    }
    
    /// <summary>
    /// Takes a zero-based star index. The three stars give 500, 1000 and 2500 coins, 4000 in total;
    /// any other index gives 0.
    /// </summary>
    public static int GetBonusCoinsFromStar(int index) {
        switch (index) {
            case 0: return 500;
            case 1: return 1000;
            case 2: return 2500;
            default: return 0;
        }
    }
    
    /// <summary>
    /// Converts a finished run into coins, stars and records. Everything after the failure counter
    /// and the saved coin count happens only while IsDirty is set, that is, once per Activate.
    /// </summary>
    public void SaveScore(int score, int satisfaction) {
        int audienceBonus = GetAudienceBonus(satisfaction);
        // Fewer than three stars means satisfaction below 100.
        if (audienceBonus < 3) {
            // count as failed to skip the powerup dialog
            PlayerPrefsManager.SetInt("LevelFailedPowerUp", PlayerPrefsManager.GetInt("LevelFailedPowerUp", 0) + 1);
        }
        // Reads the pre-run snapshot from the level manager's current level, not from this
        // instance.
        int previousStars = LevelManagerCYVATRA.Instance.CurrentLevel.PreviousWonStars;
        int coins = score;
        // The doubler applies only to coins from the score, not to the star bonus added below.
        if (IAPManager.HasCoinDoubler) {
            coins *= 2;
        }
        int oldCoins = CYVATRA.LocalPlayer.GetCredits(MoneyType.Coin);
        PlayerPrefs.SetInt("LastCoins", oldCoins + score);    // save actually earned coins for chartboost tutorial   

        if (IsDirty) {
            int coinBonus = 0;
            // Pays the bonus only for stars above the previous best. With previousStars 1 and
            // audienceBonus 3, i=2 and i=3 add 1000 + 2500 = 3500 coins on top of the score coins.
            for (int i = 1; i <= audienceBonus; i++) {
                if (i > previousStars) {
                    int bonusCoins = GetBonusCoinsFromStar(i - 1);
					coinBonus += bonusCoins;
				}
			}
			coinBonus += coins;
			CYVATRA.LocalPlayer.AddCredits(coinBonus, MoneyType.Coin, "-1", "2");

        	SaveData levelData = PlayerPrefsManager.GetObject<SaveData>("LevelEditor.Cache.LastLevelLoaded");
        	// For the custom level, stars are cached per editor level id instead of in WonStars,
        	// and no star credits are given.
        	if (levelData != null && Id == LevelManagerCYVATRA.Instance.CustomLevel.id) {
        		string levelId = levelData.Id;
	            List<KeyValuePair<string, int>> starsList = PlayerPrefsManager.GetObject<List<KeyValuePair<string, int>>>("LevelEditor.Cache.LevelStars", new List<KeyValuePair<string, int>>());
	            int existing = starsList.FindIndex(t => t.Key == levelId);
	            if (existing != -1)
	            {
	            	var levelstars = starsList[existing];
	                // Keeps the higher of the cached and the new star count.
	                int starsVal = levelstars.Value < audienceBonus ? audienceBonus : levelstars.Value;
	                levelstars = new KeyValuePair<string, int>(levelstars.Key, starsVal);
	            	starsList[existing] = levelstars;
	                PlayerPrefsManager.SetObject("LevelEditor.Cache.LevelStars", starsList);
	            }
	            else if (audienceBonus > 0)
	            {
	            	// The cache works as a ring of 40 entries. A stored index of 40 wraps to 0 and
	            	// overwrites the entry in slot 0.
	            	int listSize = 40;
	            	int index = PlayerPrefsManager.GetInt("LevelEditor.Cache.LevelStarsIndex");
	            	if (index >= listSize) {
		                index = 0;
	            	}
	            	// Appends while the list is still growing; once it is full, replaces the entry
	            	// at the index.
	            	if (starsList.Count == index) {
	                    starsList.Add(new KeyValuePair<string, int>(levelData.Id, audienceBonus));
	            	}
	            	else {
	                    starsList[index] = new KeyValuePair<string, int>(levelData.Id, audienceBonus);
	            	}
	                ++index;
	                PlayerPrefsManager.SetInt("LevelEditor.Cache.LevelStarsIndex", index);
	                PlayerPrefsManager.SetObject("LevelEditor.Cache.LevelStars", starsList);
	            }
        	}
        	else if (WonStars < audienceBonus) {
        		int stars = audienceBonus - WonStars;
            	CYVATRA.LocalPlayer.AddCredits(stars, MoneyType.Stars, "0", "2");
            	WonStars = audienceBonus;
        	}

            // The record comparison uses the coin value, which already includes the doubler. A new
            // record is flagged only when satisfaction is at least 50.
            if (WonScore < coins) {
                WonScore = coins;
                HasNewRecord = satisfaction >= 50;
            }
            NumTries++;
            IsDirty = false;
        }
    }
    
    /// <summary>
    /// Thresholds are inclusive: 49 gives 0 stars, 50 gives 1, 80 gives 2, and 100 or more gives 3.
    /// </summary>
    public static int GetAudienceBonus(int satisfaction) {
        int stars = 0;
        if (satisfaction >= 50) {
            stars++;
        }
        if (satisfaction >= 80) {
            stars++;
        }
        if (satisfaction >= 100) {
            stars++;
        }
        return stars;
    }

    #region TRICKSET FUNCTIONS
    public bool IsLastTrick(Trickset trickset) {
        if (orderedTricksetInstances != null && trickset) {
            // A trickset that is not in the list gives -1. With an empty list, -1 equals Count -
            // 1, so the method returns true.
            int index = orderedTricksetInstances.IndexOf(trickset.gameObject);
            return index == orderedTricksetInstances.Count - 1;
        }
        Debug.LogError("The trick set is null!");
        return false;
    }
    #endregion

    #region PRIVATE FUNCTIONS
    private void InstantiateTrick(ArrayList list, Trickset trick)
    {
        // The clone is parented to the level with the level's position and rotation and a local
        // scale of one. The back-reference is set before DisableSafeZoneTriggers is called on the
        // clone.
        GameObject go = (GameObject) Instantiate( trick.gameObject );
        go.transform.parent = cachedTransform;
        go.transform.position = cachedTransform.position;
        go.transform.rotation = cachedTransform.rotation;
        go.transform.localScale = Vector3.one;
        
        Trickset trickInstance = go.GetComponent<Trickset>();
        trickInstance.level = this;
        trickInstance.DisableSafeZoneTriggers();

        list.Add(go);
     }
    #endregion

}
