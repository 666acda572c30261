/*
 * A world entry that always reads as locked, does nothing on interaction and shows its own
 * localized unlock text; its single instance is found lazily in the world database.
 */
using System;
using System.Linq;
using UnityEngine;
using elbeRo.Localization;

namespace CYVATRA.World
{
  public class TeaserWorld : AbstractWorld
  {
#pragma warning disable 649
    [SerializeField]
    private LocalizationSelector unlockWorldLoca;
#pragma warning restore 649

    public override bool IsUnlocked
    {
      get { return false; } //A TeaserWorld is always locked
      set { } //A TeaserWorld is always locked
    }

    private static TeaserWorld cachedWorld;

    public static TeaserWorld Instance
    {
      get
      {
        if(cachedWorld == null)
        {
          // Looked up again on each access while the database holds none.
          cachedWorld = WorldDatabase.GetWorldsOfType<TeaserWorld>().FirstOrDefault();
        }
        return cachedWorld;
      }
    }

    public override string UnlockWorldLoca
    {
      get
      {
        // Uses this world's own localization selector instead of a predecessor world's title.
        return unlockWorldLoca.LocalizedString;
      }
    }

    public override void TryInteraction(Action<bool> onInteraction = null)
    {

    }
  }
}
