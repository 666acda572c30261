/*
 * On each enable, shows the preview image, "new" label and sparkles for the costume GetNewCostume
 * returns, or hides all three when none is returned.
 */
using UnityEngine;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Attributes;

namespace CYVATRA.UI.Menu {

	public class UIShopButton : UIBase {

		public UISprite costumeImage;
		public GameObject sparkles;
		public UILabel newLabel;

		protected override void OnEnable() {
			base.OnEnable();
		
			// Queried on each enable, so the button matches the current new-costume state whenever
			// it reappears.
			CostumeItem costume = CostumeManager.GetNewCostume();
			if(costume) {
				if(costumeImage) {
					costumeImage.enabled = true;
					newLabel.enabled = true;
					ELBEROTools.SetActive(sparkles, true);
					costumeImage.ApplySerializedSprite(costume.PreviewImage);
				}
			} else {
				costumeImage.enabled = false;
				newLabel.enabled = false;
				ELBEROTools.SetActive(sparkles, false);
			}
		}

	}

} // namespace CYVATRA.UI.Menu
