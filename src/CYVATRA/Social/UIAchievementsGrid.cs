/*
 * Fills a grid with one item per achievement of CYVATRAAchievementsManager. The first fill clones
 * gridItemPrefab for each achievement, names, parents and binds it, then repositions the grid.
 * Later fills find the existing items and only refresh them and match their active state to the
 * grid's.
 */
using UnityEngine;

using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Singleton;
using elbeRo.Platform.Social.Achievements;
using elbeRo.Extensions;
using elbeRo;

namespace CYVATRA.Social {
    public sealed class UIAchievementsGrid : CYVATRA.Legacy.UIGridExtended {
        public GameObject gridItemPrefab;



		#region Monobehaviour Functions
		protected override void Awake() {
			base.Awake();

			// Deactivates the template; clones copy that inactive state until NGUITools.SetActive
			// sets it below.
			if(gridItemPrefab) {
				gridItemPrefab.SetActive(false);
			}
		}
		#endregion



		public override void FillGrid() {
            Grid.ClearItems<UIGridItem>(false);
            if (!CYVATRAAchievementsManager.Instance)
                return;

            var achievementItems = GetComponentsInChildren<UIAchievementsItem>(true);
            // No items yet, so they are built here; otherwise the existing ones are reused.
            if(achievementItems.Length == 0) {
                var i = 0;
                foreach(var ach in CYVATRAAchievementsManager.Instance.Achievements) {
                    var achievement = (SerializedAchievement)ach;
                    var achGo = Object.Instantiate(gridItemPrefab, transform.position, transform.rotation) as GameObject;
                    // Pads to two digits: index 3 gives "Item03", index 12 gives "Item12", which
                    // keeps names in index order up to 99.
                    achGo.name = "Item" + (i >= 10 ? string.Empty : "0") + i;
                    achGo.transform.parent = transform;
                    achGo.transform.localScale = gridItemPrefab.transform.localScale;
                    achGo.transform.rotation = Quaternion.identity;

                    var achItem = achGo.GetComponent<UIAchievementsItem>();
                    achItem.SetAchievement(achievement);

                    var uiDragObject = achGo.GetComponent<UIDragObject>();
                    // Dragging any item moves the grid transform itself.
                    uiDragObject.target = transform;

                    NGUITools.SetActive(achGo, gameObject.IsActive());

                    i++;
            }
            // Lays out the newly parented items.
            Grid.Reposition();

        }

        else {
                foreach(var achievementItem in achievementItems) {
                    NGUITools.SetActive(achievementItem.gameObject, gameObject.IsActive());
                    achievementItem.UpdateData();
        }
        }

    }
    }
}
