using System;
using System.Linq;
using UnityEngine;
using CYVATRA;
using CYVATRA.Level;

/// <summary>
/// ScriptableObject asset describing one world; level order in the array is the play order, so
/// index 0 is treated as the entry level.
/// </summary>
public class WorldCYVATRA : ScriptableObject, IWorld<AbstractLevel>
{
    public enum Type
    {
        None,
        Regular,
        Teaser,
        Bonus,
        LevelEditor,
        CoinMode
    };
    // serialized properties
    [SerializeField] private int id;
    [SerializeField] private bool isUnlocked = false;
    [SerializeField, HideInInspector] private AbstractLevel[] level;
    [SerializeField] private string title = string.Empty;
    [SerializeField, Tooltip("The screenshot shown in the early unlock menu")] private Texture earlyUnlockScreenshot;
    [SerializeField]
    private Type type = Type.Regular;
    [SerializeField]
    private bool isVisible = true;
    [SerializeField]
    private bool unlockViaVideo;
    [SerializeField]
    private bool unlockRestrictLanguages;

    /// <summary>
    /// Gets the unique serial number of this world
    /// </summary>
    public int Id { get { return this.id; } }

    public AbstractLevel[] Level { get { return this.level; } }

    /// <summary>
    /// Sums won stars over visible LevelCYVATRA entries only; null slots and other level kinds add
    /// nothing. An empty array gives 0.
    /// </summary>
    public int NumberOfStars
    {
        get {
            var star = 0;
            for (int i = 0, count = this.level.Length; i < count; i++) {
                var l = this.level[i];
                if (l && l.IsVisible && l is LevelCYVATRA) {
                    star += (l as LevelCYVATRA).WonStars;
                }
            }
            return star;
        }
    }

    /// <summary>
    /// Unlike the loops above, this does not skip null entries, so a null slot in the array throws
    /// here.
    /// </summary>
    public AbstractLevel[] VisibleLevel { get { return level.Where(l => l.IsVisible).ToArray(); } }

    /// <summary>
    /// Gets the last level in this world
    /// </summary>
    public AbstractLevel LastLevel { get { return this.level.Length > 0 ? this.level[this.level.Length -1] : null; } }


    private string worldUnlockedId;

    /// <summary>
    /// Built once and cached so the save key is not rebuilt on every read; world 3 gives
    /// "WorldUnlocked3".
    /// </summary>
    private string WorldUnlockedId
    {
        get
        {
            if (string.IsNullOrEmpty(worldUnlockedId))
            {
                worldUnlockedId = "WorldUnlocked" + Id;
            }
            return worldUnlockedId;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is unlocked.
    /// </summary>
    /// <value>
    /// true if this instance is unlocked; otherwise, false.
    /// </value>
    public bool IsUnlocked
    {
        get
        {
            // Local and cloud values are merged with OR, so once either side has the world
            // unlocked it stays unlocked.
            var isUnlockedByPrefs = isUnlocked || CloudSave.GetBool(WorldUnlockedId, (local, cloud) => local || cloud, false);
            // A world whose first level has been tried is treated as unlocked and the flag is
            // written back, so later reads come from the saved value.
            if (!isUnlockedByPrefs && this.level.Length > 0)
            {
                var levelCyvatra = this.level[0] as LevelCYVATRA;
                if (levelCyvatra && levelCyvatra.NumTries > 0) {
                    IsUnlocked = true;
                    isUnlockedByPrefs = true;
                }
            }
            return isUnlockedByPrefs;
        }
        set
        {
            // The cloud merge ORs the value, so setting false cannot undo an unlock already stored
            // in the cloud.
            CloudSave.SetBool(WorldUnlockedId, value, (target, cloud) => target || cloud);

            // Clearing the unlock also clears any pending unlock so the two flags cannot disagree.
            if (value == false) {
                IsPendingUnlock = false;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is visible.
    /// </summary>
    /// <value>
    /// true if this instance is visible; otherwise, false.
    /// </value>
    public bool IsVisible
    {
        get { return this.isVisible; }
    }


    private string isPendingUnlockWorldId;

    private string IsPendingUnlockWorldId
    {
        get
        {
            if (string.IsNullOrEmpty(isPendingUnlockWorldId))
            {
                isPendingUnlockWorldId = "IsPendingUnlockWorld" + Id;
            }
            return isPendingUnlockWorldId;
        }
    }

    public bool IsPendingUnlock
    {
        // Pending only counts while the world is unlocked, so a stale stored flag on a locked
        // world reads as false.
        get { return IsUnlocked && PlayerPrefsManager.GetBool(IsPendingUnlockWorldId); }
        set { PlayerPrefsManager.SetBool(IsPendingUnlockWorldId, value); }
    }

    /// <summary>
    /// Gets the world type
    /// </summary>
    public Type WorldType { get { return this.type; } }

    /// <summary>
    /// Gets a value indicating whether this instance is playable.
    /// </summary>
    /// <value>
    /// true if this instance is playable; otherwise, false.
    /// </value>
    public bool IsPlayable { get { return this.type == Type.Bonus || this.type == Type.Regular || this.type == Type.LevelEditor; } }

    /// <summary>
    /// Lowest star count over visible LevelCYVATRA entries, starting from 3; levels with 3, 1 and 2
    /// stars give 1, and an empty world gives 3.
    /// </summary>
    public int Rating
    {
        get
        {
            var r = 3;
            for (int i = 0, count = this.level.Length; i < count; i++) {
                var levelCyvatra = this.level[i] as LevelCYVATRA;
                if (levelCyvatra && levelCyvatra.IsVisible && levelCyvatra.WonStars < r) {
                    r = levelCyvatra.WonStars;
                }
            }
            return r;
        }
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>
    /// The title.
    /// </value>
    public string Title
    {
        get { return title; }
    }

    /// <summary>
    /// Gets the early unlock screenshot.
    /// </summary>
    /// <value>
    /// The early unlock screenshot.
    /// </value>
    public Texture EarlyUnlockScreenshot
    {
        get { return earlyUnlockScreenshot; }
    }

    public bool UnlockViaVideo
    {
        get { return unlockViaVideo; }
    }

    public bool UnlockRestrictLanguages
    {
        get { return unlockRestrictLanguages; }
    }

    /// <summary>
    /// Gets the level at a specific index
    /// </summary>
    /// <param name="index"></param>
    public AbstractLevel GetLevelAt(int index)
    {
        return this.level[index];
    }

    /// <summary>
    /// Get level by id
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public AbstractLevel GetLevelByID(int levelID)
    {
        // Linear scan; returns the first matching id and null when none match.
        for(int ix = 0; ix < this.Level.Length; ix++)
        {
            var entry = this.Level[ix];
            if(entry.Id == levelID)
            {
                return entry;
            }
        }

        return null;
    }
}
