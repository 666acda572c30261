/*
 * Fills a UI grid with one item per trick in Settings, kept in order of trick id, and lets callers
 * find or scroll to the item for a given trick. Awake hides the template prefab and hooks the id
 * sort into the grid. PopulateGrid recycles the existing children, clones the template once per
 * trick, links each trick to its new item through Original, and then repositions the grid.
 * GetTrickItem and CenterOnTrick search the current children, so they depend on items PopulateGrid
 * has created.
 */
#region

using System.Collections.Generic;
using CYVATRA.LevelEditor.Tricks;
using CYVATRA.LevelEditor.UI.DragDrop;
using UnityEngine;
using elbeRo.General;
using elbeRo.Pooling;

#endregion

namespace CYVATRA.LevelEditor.UI.Listings {
    [AddComponentMenu("CYVATRA/LevelEditor/UI/Listings/Tricks Listing")]
    public sealed class TricksList : CachedMonoBehaviour {
        [SerializeField] private GameObject trickItemPrefab;
        [SerializeField] private UIGrid grid;
        public GameObject TrickItemPrefab {
            get {return trickItemPrefab;}
        }

        protected override void Awake() {
            base.Awake();

            // disable trick item prefab
            if (trickItemPrefab) {
                // The template stays inactive so it never shows as an entry; PopulateGrid
                // activates only its clones.
                NGUITools.SetActive(trickItemPrefab, false);
            }

            if (grid)
                grid.onCustomSort = SortGridItems;
        }

        private int SortGridItems(Transform x, Transform y) {
            TrickUIItem xItem = x.GetComponent<TrickUIItem>();
            TrickUIItem yItem = y.GetComponent<TrickUIItem>();

            // Sorts ascending by id: ids 3 and 5 give -1, so 3 comes first. Equal ids give 1, not
            // 0. If either transform has no TrickUIItem, -1 is returned.
            if (xItem && yItem)
                return (xItem.TrickItem.Id >= yItem.TrickItem.Id) ? 1 : -1;
            else
                return -1;
        }

        public void PopulateGrid() {
            if (Settings.Instance == null) {return;}

            // clear existing children
            TrickUIItem[] existingChildren = GetComponentsInChildren<TrickUIItem>();
            for (int i = 0; i < existingChildren.Length; i++) {
                // make sure the prefab is hidden
                if (existingChildren[i].gameObject == trickItemPrefab) {
                    // The template can be among the children found, so it is hidden rather than
                    // returned to the pool.
                    NGUITools.SetActive(trickItemPrefab.gameObject, false);
                }
                else {
                    // return to pool if we can
                    if (!GameObjectPool.ReturnToPool(existingChildren[i].gameObject)) {
                        // otherwise hide
                        NGUITools.SetActive(existingChildren[i].gameObject, false);
                    }
                }
            }

            List<TrickData> settingsTricks = Settings.Instance.Tricks;
            for (int i = 0; i < settingsTricks.Count; i++) {
                TrickData trick = settingsTricks[i];

                GameObject obj = GameObjectPool.Instantiate(trickItemPrefab, transform, null, null, null);

                // Copies the template's scale so every clone matches it.
                obj.transform.localScale = trickItemPrefab.transform.localScale;

                NGUITools.SetActive(obj, true);

                TrickUIItem item = obj.GetComponentInChildren<TrickUIItem>();
                item.UpdateValues(trick);
                // Original lets code holding only the TrickData reach its grid item.
                item.TrickState = TrickUIItem.TrickObjectState.UI;

                // update reference to UI item
                trick.Original = item;
            }

            // reposition grid
            if (grid) {
                grid.Reposition();
            }
        }

        public void CenterOnTrick(TrickData trick, SpringPanel.OnFinished onFinished) {
            //first get the UICenterOnChild script on this gameObject
            UICenterOnChild centerOnChild = this.gameObject.GetComponent<UICenterOnChild>();

            if (centerOnChild != null) {
                // The callback is assigned even when no matching item is found below.
                centerOnChild.onFinished = onFinished;

                // find the trick item associated with this trick
                GameObject trickItem = GetTrickItem(trick);
                if (trickItem) {
                    centerOnChild.CenterOn(trickItem.transform);
                }
            }

        }

        /// <summary>
        ///   Gets the UI trick item for a trick object
        /// </summary>
        public GameObject GetTrickItem(TrickData trick) {
            // This is a linear search by reference. It returns the first item whose TrickItem is
            // this exact trick, or null.
            TrickUIItem[] results = GetComponentsInChildren<TrickUIItem>();
            for (int i = 0; i < results.Length; i++) {
                if (results[i].TrickItem == trick) {
                    return results[i].gameObject;
                }
            }

            return null;
        }
    }
}
