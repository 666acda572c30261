/*
 * Base type for worlds on the world map. Unlock state is kept in cloud save under a key built from
 * the world id, while a pending-unlock flag lives in local player prefs. Subclasses override the
 * virtual requirements, playability, unlock text and interaction, which default here to false,
 * empty or no-op.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Localization;
using elbeRo.Platform;
using elbeRo.Singleton;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Shop.Packages.Unlockables;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace CYVATRA.World
{
  public abstract class AbstractWorld : AbstractUnlockable, IWorld
  {
    [SerializeField]
    [FormerlySerializedAs("id")]
    private int worldId;

    public int WorldId
    {
      get
      {
        return worldId;
      }
    }

    protected string WorldUnlockedId
    {
      get
      {
        // World 3 gives the key "WorldUnlocked3"; changing this format would stop existing saved
        // flags from being found.
        return "WorldUnlocked" + WorldId;
      }
    }

    public override bool IsUnlocked
    {
      get
      {
        // Initially owned worlds count as unlocked without any stored flag; otherwise the local
        // and cloud values are ORed when merged.
        return UnlockType == UnlockType.InitiallyOwned || CloudSave.GetBool(WorldUnlockedId, (local, cloud) => { return local || cloud; });
      }
      set
      {
        // The merge callback ORs the written value with the cloud one; writing false also clears
        // the pending flag.
        CloudSave.SetBool(WorldUnlockedId, value, (target, cloud) => { return target || cloud; });
        if(!value)
        {
          IsPendingUnlock = false;
        }
      }
    }

    public bool IsPendingUnlock
    {
      get
      {
        // Reads false once the world is unlocked, whatever the stored pref says.
        return !IsUnlocked && PlayerPrefsManager.GetBool("IsPendingUnlockWorld" + WorldId);
      }
      set
      {
        PlayerPrefsManager.SetBool("IsPendingUnlockWorld" + WorldId, value);
      }
    }

    public virtual bool UnlockRequirementsFulfilled
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsPlayable
    {
      get
      {
        return false;
      }
    }

    [SerializeField]
    private LocalizationSelector titleLoca;
    public string TitleLoca
    {
      get
      {
        return titleLoca.LocalizedString;
      }
    }

    public virtual string UnlockWorldLoca
    {
      get
      {
        return string.Empty;
      }
    }

    [SerializeField]
    private GameObject uiPrefab;
    [SerializeField]
    private elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite worldIcon;
    public elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite WorldIcon
    {
      get
      {
        return worldIcon;
      }
    }

    [SerializeField]
    private elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite worldBackground;
    public elbeRo.Legacy.NGUIExtensions.Base.SerializedSprite WorldBackground
    {
      get
      {
        return worldBackground;
      }
    }

    public GameObject UiPrefab
    {
      get
      {
        return uiPrefab;
      }
    }

    public override void UnlockByPackage(bool restored)
    {
      
    }

    public virtual void TryInteraction(Action<bool> onInteraction = null)
    {
      
    }
  }
}
