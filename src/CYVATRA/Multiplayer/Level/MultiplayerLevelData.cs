/*
 * Level definition for multiplayer matches. The arena prefab, music, background and show type all
 * come from ArenaSettings, which can be swapped, and the tricksets form an editable serialized
 * list. Everything else returns fixed values: the MultiplayerShow scene, an empty title, no stars,
 * satisfaction 100 and a package unlock that does nothing.
 */
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Level;
using CYVATRA.Score;
using CYVATRA.Show.Tricks;
using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.Multiplayer.Level
{
  public class MultiplayerLevelData : PlayableLevelData
  {
    [SerializeField]
    private ArenaSettings arenaSettings;
    [SerializeField]
    private SerializedSprite levelIcon;
    [SerializeField]
    private bool canRetry = true;
    [ReorderableList(true, true, true, true)]
    [SerializeField]
    public List<AbstractTrickset> tricksets;

    public override UnityEngine.GameObject ArenaPrefab
    {
      get
      {
        return this.arenaSettings.arenaPrefab;
      }
    }

    public override AudioObject BackgroundMusic
    {
      get
      {
        return this.arenaSettings.music;
      }
    }

    public override SerializedSprite BackgroundSprite
    {
      get
      {
        return this.arenaSettings.backgroundSprite;
      }
    }

    public override SerializedSprite IconSprite
    {
      get
      {
        return this.levelIcon;
      }
    }

    public override List<AbstractTrickset> Tricksets
    {
      get
      {
        return this.tricksets;
      }
      set
      {
        this.tricksets = value;
      }
    }

    public override string Scene
    {
      get
      {
        return "MultiplayerShow";
      }
    }

    public override ShowType ShowType
    {
      get
      {
        return this.arenaSettings.type;
      }
    }

    public override string Title
    {
      get
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Always 0; assigned values are discarded.
    /// </summary>
    public override int WonStars
    {
      get
      {
        return 0;
      }
      set
      {
      }
    }

    public override int AudienceSatisfaction
    {
      get
      {
        return 100;
      }
    }

    /// <summary>
    /// Retry is allowed only when both the base level and this level's flag allow it.
    /// </summary>
    public override bool CanRetry
    {
      get
      {
        return base.CanRetry && this.canRetry;
      }
    }

    public override PlayableLevelController GetController()
    {
      return new MultiplayerLevelController(this);
    }

    public override void UnlockByPackage(bool restored)
    {
    }

    /// <summary>
    /// Replaces the arena settings, changing what every arena-backed property returns from then on.
    /// </summary>
    public void UpdateArenaSettings(ArenaSettings newSettings)
    {
      this.arenaSettings = newSettings;
    }
  }
}
