/*
 * Defines world difficulty levels and the playable level world: an ordered list of level data, day
 * and night arena settings, arena borders and an optional predecessor world. TryInteraction
 * follows one of three paths: a rewarded video behind a parental gate, a coin purchase, or, when
 * the world is already unlocked, opening level selection for it. Coin and video unlocks only pend
 * the unlock through WorldManager and broadcast a WorldBoughtEvent. Rating, visible levels and
 * level numbers are recomputed from the level list on every read.
 */
using elbeRo.Attributes;
using elbeRo.EventSystems;
using elbeRo.General;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.Events.World;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Shop.Packages.Unlockables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYVATRA.ThirdParty;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Menu;

namespace CYVATRA.World
{
  public enum WorldType
  {
    Easy,
    Medium,
    Hard
  }

  public class LevelWorld : AbstractWorld
  {
#pragma warning disable 649

    [SerializeField, HeaderAttribute("Level World Specific")]
    private bool isBonusWorld;

    [SerializeField]
    private elbeRo.General.MinMaxFloat arenaBorders = new elbeRo.General.MinMaxFloat(-24.0f, 24.0f);

    [SerializeField]
    private ArenaSettings dayArena;
    [SerializeField]
    private ArenaSettings nightArena;

    [SerializeField, ReorderableList(true, true, true, true)]
    private List<AbstractLevelData> levelDataList;

    [SerializeField]
    private LevelWorld unlockAfterWorld;

#pragma warning restore 649

    public override bool IsUnlocked
    {
      get
      {
        // Backfills the saved flag: if the first level is RegularLevelData and has any tries, the
        // inherited setter stores the unlock so later reads find it directly.
        bool isUnlocked = base.IsUnlocked;
        if(!isUnlocked && LevelDataList.Count > 0)
        {
          RegularLevelData firstLevel = LevelDataList[0] as RegularLevelData;
          if(firstLevel && firstLevel.NumTries > 0)//If the first level has been played at least ones then the world is definitely unlocked
          {
            IsUnlocked = true;
            isUnlocked = true;
          }
        }
        return isUnlocked;
      }
    }

    public override bool UnlockRequirementsFulfilled
    {
      get
      {
        if(unlockAfterWorld)
        {
          // Requires the predecessor to be unlocked and rated at least one star; with no
          // predecessor set this is false.
          return unlockAfterWorld.IsUnlocked && unlockAfterWorld.Rating > 0;
        }
        return false;
      }
    }
    
    public override bool IsPlayable
    {
      get
      {
        return true;
      }
    }

    public int Rating
    {
      get
      {
        // Minimum stars over visible regular levels, starting from 3: won stars 3, 1 and 2 give 1,
        // and a list without visible regular levels gives 3.
        int rating = 3;
        int lvlCount = LevelDataList.Count;
        for(int i = 0; i < lvlCount; i++)
        {
          RegularLevelData levelData = LevelDataList[i] as RegularLevelData;
          if(levelData && levelData.IsVisible && levelData.WonStars < rating)
          {
            rating = levelData.WonStars;
          }
        }
        return rating;
      }
    }

    public List<AbstractLevelData> VisibleLevel
    {
      get
      {
        // Builds a new filtered list on each read.
        return LevelDataList.Where((AbstractLevelData l) => l.IsVisible).ToList();
      }
    }

    public AbstractLevelData LastLevel
    {
      get
      {
        return LevelDataList.LastOrDefault();
      }
    }

    public elbeRo.General.MinMaxFloat ArenaBorders
    {
      get
      {
        return arenaBorders;
      }
    }

    #region Getters


    public List<AbstractLevelData> LevelDataList
    {
      get
      {
        return levelDataList;
      }
    }

    public bool IsBonusWorld
    {
      get
      {
        return isBonusWorld;
      }
    }

    public ArenaSettings GetArenaByType(ShowType type)
    {
      // Only RegularShow uses the day arena; every other show type maps to the night arena.
      switch(type)
      {
        case ShowType.RegularShow:
        {
          return dayArena;
        }
        default:
        {
          return nightArena;
        }
      }
    }
    #endregion
    #region Methods
    public AbstractLevelData GetLevel(int index)
    {
      // No bounds check; an out-of-range index throws from the list.
      return LevelDataList[index];
    }

    public AbstractLevelData GetLevelByID(int levelID)
    {
      int lvlCount = LevelDataList.Count;
      for(int i = 0; i < lvlCount; i++)
      {
        if(LevelDataList[i].LevelId == levelID)
        {
          return LevelDataList[i];
        }
      }
      // Null when no level has that id.
      return null;
    }

    public int GetLevelNumber(RegularLevelData level)
    {
      // A 1-based position that counts only entries with CountForWorldIndex: for levels A, B (not
      // counting) and C, level C gets 2. Returns -1 when the level id is absent.
      int number = 1;
      int lvlCount = LevelDataList.Count;
      for(int i = 0; i < lvlCount; i++)
      {
        if(LevelDataList[i].LevelId == level.LevelId)
        {
          return number;
        }
        else if(LevelDataList[i].CountForWorldIndex)
        {
          number++;
        }
      }
      return -1;
    }

    public override string UnlockWorldLoca
    {
      get
      {
        if(unlockAfterWorld)
        {
          return unlockAfterWorld.TitleLoca;
        }
        return string.Empty;
      }
    }

    public override void TryInteraction(Action<bool> onInteraction = null)
    {
      // Video unlock takes precedence over coins when both are enabled for a locked world.
      if(!IsUnlocked && UnlockedByVideo)
      {
        UnlockByVideo();
      }
      else if(!IsUnlocked && UnlockedByCoins)
      {
        UnlockByCoins();
      }      
      else if(IsUnlocked)
      {
        WorldManager.CurrentWorld = this;
        MenuManager.Instance.ActivateMenu("LevelSelect", null, MenuDeactivationType.Deactivate);
      }
      // The callback runs on every path with IsUnlocked as read at this point, including for a
      // locked world with no unlock option.
      if(onInteraction != null)
      {
        onInteraction(IsUnlocked);
      }
    }

    protected virtual void UnlockByCoins()
    {
      // With enough coins, the price is deducted before the unlock is pended and the event sent;
      // otherwise the coin purchase menu opens.
      if(LocalPlayer.HasEnoughCredits(CoinPrice, MoneyType.Coin))
      {
        LocalPlayer.RemoveCredits(CoinPrice, MoneyType.Coin, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.ItemBought, "Unlock_World", this.name);
        WorldManager.PendUnlockWorld(this);
        Debug.Log("[WORLD][" + WorldId + "][UNLOCKED] - via advertisements");
        AbstractSingleton<EventSystem>.Instance.SendEvent<WorldBoughtEvent<AbstractWorld>>(@event => { @event.World = this; });
      }
      else
      {
        OpenMoreCoinsMenu();
      }
    }

    protected virtual void OpenMoreCoinsMenu()
    {
      // Opens the coin menu inside a camera fade without deactivating the current menu.
      CameraFade.FadeIn(()=>
      {
        MenuManager.Instance.ActivateMenu(UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu(), null, MenuDeactivationType.None);
        CameraFade.FadeOut(null);
      });
    }

    protected virtual void UnlockByVideo()
    {
      // Bonus worlds subtract 89 from WorldId for the location text and the tracking id; a bonus
      // world with id 91 reports "Unlock Bonus World 2" and "BW2".
      var wId = IsBonusWorld ? WorldId - 89 : WorldId;
      var worldString = IsBonusWorld ? "Unlock Bonus World " + wId : "Unlock World " + wId;

      MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("EarlyUnlockWorld", false, null, null, () =>
      {
        Action<bool> callback = (bool success) =>
        {
          if (success)
          {
            WorldManager.PendUnlockWorld(this);
            Debug.Log("[WORLD][" + WorldId + "][UNLOCKED] - via advertisements");
            AbstractSingleton<EventSystem>.Instance.SendEvent<WorldBoughtEvent<AbstractWorld>>(@event => { @event.World = this; });
          }
        };
        
        var customData = new Dictionary<string, object>
        {
          {"location", worldString}
        };
         
        // The ad, its callback and the reward-button tracking all run inside the callback given to
        // the parental gate; tracking happens whether or not the video succeeds.
        AdsManager.ShowRewardedVideo(callback, AdLocation.EarlyPostTimerUnlockMenu, true, customData);

        var wtId = (IsBonusWorld ? "BW" : "W") + wId;
        MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackRewardButtonClick(wtId);
      });
    }
    #endregion
  }
}
