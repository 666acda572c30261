/*
 * Shows a level world's star rating on its world item: the star group is visible only for an
 * unlocked LevelWorld, and each sprite is colored when its index is below the world's Rating.
 */
using elbeRo.Singleton;
using UnityEngine;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.UI.Menu;
using CYVATRA.World;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.Pooling;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.Ads;
using elbeRo.UI;
using elbeRo.Localization;
using CYVATRA.ThirdParty;

namespace CYVATRA.UI.World
{
  public class LevelWorldItem : WorldItem
  {
#pragma warning disable 649

    [SerializeField]
    private GameObject elementStars;

    [SerializeField]
    private UISprite[] starSprites = new UISprite[3];
#pragma warning restore 649
    
    /// <summary>
    /// This method displays the dynamic data of the world item of the specified world on the ui.
    /// </summary>
    public override void UpdateData()
    {
      base.UpdateData();

      LevelWorld world = World as LevelWorld;
      // For a world that is not a LevelWorld, the stars are hidden and the sprites keep whatever
      // they showed before.
      if(elementStars)
      {
        NGUITools.SetActive(elementStars, world && world.IsUnlocked);
      }

      if(world)
      {
        for(int i = 0; i < starSprites.Length; i++)
        {
          if(starSprites[i])
          {
            // With Rating 2, sprites 0 and 1 get the colored star and sprite 2 the grey one.
            starSprites[i].spriteName = world.Rating > i ? "Star_Small_Color" : "star_small_grey";            
          }
        }
      }
    }
  }
}
