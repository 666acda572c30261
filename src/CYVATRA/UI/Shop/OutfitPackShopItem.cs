using elbeRo.AssetVerifier.Attributes;
using CYVATRA.Game.Costumes;
using CYVATRA.UI;
using CYVATRA.UI.Menu;
using CYVATRA.World;
using System.Collections.Generic;
using UnityEngine;
using CYVATRA.Shop.Packages;
using elbeRo.Localization;
using CYVATRA.GameLogic;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.UI.Shop
{
  /// <summary>
  /// This class handles all specific functionality for the OutfitPackShopItem object.
  /// </summary>
  [AddComponentMenu("CYVATRA/UI/Outfit Pack Shop Item")]
  public class OutfitPackShopItem : AbstractPackageItem
  {
    [SerializeField, VerifyNotNull]
    private UILabel discountPrice;
    [SerializeField, VerifyNotNull]
    private UILabel descriptionLabel;
    [SerializeField, VerifyNotNull]
    protected UILabel airtime;
    [SerializeField, VerifyNotNull]
    private UILabel speed;

    [SerializeField, VerifyNotEmpty, VerifyContiguous]
    private List<UISprite> uiCostumes;

    [SerializeField, VerifyNotNull]
    private GameObject strikeThrough;
    private List<CostumeItem> costumes;


    /// <summary>
    /// This method executes the base class method and then sets the dynamic data of the pack item.
    /// </summary>
    /// <param name="package">The data object of the pack that has to be assigned to this instance.</param>
    public override void UpdatePackageData(AbstractPackage package)
    {
      // The base call runs first so the shared pack fields are filled before this type adds its
      // own data.
      base.UpdatePackageData(package);

      OutfitPack pack = package as OutfitPack;

      // Costume previews are drawn only when no pack image can be shown; otherwise every costume
      // slot is hidden.
      if(package.Image == null || image == null)
      {
        // Assumes the package is an OutfitPack; any other package type makes pack null here.
        SetCostumes(pack.GetCostumesFromUnlockables(), pack.FlipHorizontally);
      }
      else
      {
        for(int i = 0; i < uiCostumes.Count; i++)
        {
          NGUITools.SetActive(uiCostumes[i].gameObject, false);
        }
      }
	  
      // The multiplier becomes a whole percentage, e.g. an AirTime of 0.25 shows as 25.
      int testWert = Mathf.RoundToInt(pack.AirTime * 100);
      string testString = Localizer.Get("Airtime");
      // The last character of the localized text is dropped, so an empty localized string would
      // make Remove throw.
      testString = testString.Remove(testString.Length - 1);

      // The "[-]" is NGUI markup that closes any colour tag opened earlier in the text.
      airtime.text = testWert.ToString() + "%[-] " + testString;
      airtime.color = Color.yellow;

      testWert = Mathf.RoundToInt(pack.Speed * 100);
      testString = Localizer.Get("Speed");
      testString = testString.Remove(testString.Length - 1);

      speed.text = testWert.ToString() + "%[-] " + testString;
      speed.color = Color.yellow;

      // Exclusive packs hide both bonus labels, although their text is still written above.
      NGUITools.SetActive(airtime.gameObject, !pack.IsExclusivePack);
      NGUITools.SetActive(speed.gameObject, !pack.IsExclusivePack);

      // The description shows only when there is text and the pack is not exclusive.
      NGUITools.SetActive(descriptionLabel.gameObject, !string.IsNullOrEmpty(package.AdditionalDescription) && !pack.IsExclusivePack);
      descriptionLabel.text = package.AdditionalDescription;
    }

    /// <summary>
    /// This method sets all displayed costumes and their flipping.
    /// </summary>
    /// <param name="costumes">The list of costumes to display.</param>
    /// <param name="flip">The list of Boolean values of equal length to the costume list. A True flips the costume horizontally and a False represents no flipping.</param>
    private void SetCostumes(List<CostumeItem> costumes, List<bool> flip)
    {
      this.costumes = costumes;

      for(int i = 0; i < uiCostumes.Count; i++)
      {
        // Slots beyond the costume count, missing sprites and costumes without a preview are left
        // in their current state, not hidden.
        if(i < costumes.Count && uiCostumes[i] && costumes[i].PreviewImage != null)
        {
          NGUITools.SetActive(uiCostumes[i].gameObject, true);
          uiCostumes[i].ApplySerializedSprite(costumes[i].PreviewImage, true);

          // A shorter flip list means the remaining costumes are not flipped.
          if(i < flip.Count && flip[i])
          {
            uiCostumes[i].flip = UISprite.Flip.Horizontally;
          }
          else
          {
            uiCostumes[i].flip = UISprite.Flip.Nothing;
          }
        }
      }
    }

    /// <summary>
    /// Redraws the item when the language changes so the localized bonus labels are rebuilt.
    /// </summary>
    protected virtual void OnLocalize()
    {
      UpdatePackageData(Package);
    }
  }
}
