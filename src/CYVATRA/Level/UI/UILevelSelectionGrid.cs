/*
 * Fills an NGUI grid with one pooled item per visible level of the current world, picking each
 * item prefab by the level's exact data type from the inspector mapping. After the grid
 * initialises, and whenever a level is locked, it selects the level to focus on and scrolls to it.
 * An unlock event instead clears every sparkle, then animates and scrolls to the unlocked level's
 * item. Listeners are added on enable and removed on disable, so events are ignored while the grid
 * is inactive.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Pooling;
using CYVATRA.Events.Level;
using CYVATRA.GameLogic;
using CYVATRA.Legacy;
using CYVATRA.Level;
using CYVATRA.ThirdParty;
using CYVATRA.World;
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo;

namespace CYVATRA.Level.UI {
    [AddComponentMenu("CYVATRA/UI/LevelSelectionGrid")]
    public sealed class UILevelSelectionGrid : UIGridExtended {
        #region Structures
        /// <summary>
        /// Inspector pair tying a level data class to the prefab spawned for it. Lookup compares
        /// exact runtime types, so a subclass needs its own entry, and the first matching entry
        /// that has a prefab wins.
        /// </summary>
        [Serializable]
        public struct LevelItemMapping {
            [TypeReferences.ClassExtends(typeof(AbstractLevelData), AllowAbstract = true, Grouping = TypeReferences.ClassGrouping.ByNamespace)]
            public TypeReferences.ClassTypeReference levelType;
            public GameObject itemPrefab;
        }
        #endregion
        #region Inspector
        [SerializeField]
        private List<LevelItemMapping> itemMapping = null;
        #endregion

        #region MonoBehaviour
        protected override void Awake() {
            base.Awake();

            // Mapped prefabs are deactivated here. InstantiateLevel activates each spawned copy
            // explicitly with NGUITools.SetActive, so copies appear even though their source is
            // inactive.
            for (int i = 0; i < itemMapping.Count; i++) {
                var item = itemMapping[i];
                if (item.itemPrefab) {
                    itemMapping[i].itemPrefab.SetActive(false);
                }
            }
        }


        protected override void OnEnable() {
            base.OnEnable();
            EventSystem.Instance.AddListener<UnlockLevelEvent<AbstractLevelData>>(HandleUnlockLevelEvent);
            EventSystem.Instance.AddListener<LockLevelEvent<AbstractLevelData>>(HandleLockLevelEvent);
        }

        protected override void OnDisable() {
            // Resets the base class's useScrollTo flag, so it is set again the next time the grid
            // is enabled.
            useScrollTo = true;

            EventSystem.Instance.RemoveListener<UnlockLevelEvent<AbstractLevelData>>(HandleUnlockLevelEvent);
            EventSystem.Instance.RemoveListener<LockLevelEvent<AbstractLevelData>>(HandleLockLevelEvent);
            base.OnDisable();
        }
        #endregion
        #region Events
        private void HandleUnlockLevelEvent(UnlockLevelEvent<AbstractLevelData> e) {
            ShowUnlock(e.Level, e.UpdateGrid);
        }

        private void HandleLockLevelEvent(LockLevelEvent<AbstractLevelData> e) {
            SelectCurrent();
        }
        #endregion

        /// <summary>
        /// Worlds that aren't a LevelWorld leave the grid empty but still reposition it. A missing
        /// world logs an error and returns before repositioning.
        /// </summary>
        public override void FillGrid() {
            Grid.ClearItems<AbstractLevelItem>(false);

            if (WorldManager.CurrentWorld == null) {
                Debug.LogError("UILevelSelectionGrid.FillGrid: LevelManager current world not set!");
                return;
            }
            if (WorldManager.CurrentWorld is LevelWorld) {
                List<AbstractLevelData> levels = (WorldManager.CurrentWorld as LevelWorld).LevelDataList;
                for (int i = 0; i < levels.Count; i++) {
                    AbstractLevelData level = levels[i];
                    if (level.IsVisible) {
                        InstantiateLevel(level);
                    }
                }
            }
            Grid.Reposition();
        }

        public AbstractLevelItem GetItem(AbstractLevelData level) {
            // GetComponentsInChildren skips inactive objects by default, so an item that is
            // switched off is not found and null is returned.
            var items = GetComponentsInChildren<AbstractLevelItem>();
            for (int i = items.Length, j = 0; j < i; j++) {
                var item = items[j];
                if (item.Level == level) {
                    return item;
                }
            }
            return null;
        }

        private void InstantiateLevel(AbstractLevelData level) {
            GameObject prefab = GetLevelPrefab(level);
            if (prefab) {
                // Spawned from the pool as a child of this grid at its position, keeping the
                // prefab's own local scale. The prefab must carry an AbstractLevelItem for the
                // setup below.
                GameObject instance = GameObjectPool.Instantiate(prefab, cachedTransform, cachedTransform.position, null, prefab.transform.localScale);
                NGUITools.SetActive(instance, true);
                var item = instance.GetComponent<AbstractLevelItem>();
                item.SetLevel(level);
                item.Grid = this;
            } else {
                Debug.LogError("No UI prefab found for level: " + level.name + "(" + level.GetType() + ")", this);
            }
        }

        private GameObject GetLevelPrefab(AbstractLevelData level) {
            for (int i = 0; i < itemMapping.Count; i++) {
                var item = itemMapping[i];
                if (item.levelType.Type == level.GetType() && item.itemPrefab) {
                    return item.itemPrefab;
                }
            }
            return null;
        }

        protected override void PostInit() {
            base.PostInit();
            SelectCurrent();
        }

        /// <summary>
        /// Sparkles are cleared on every active item so only the unlocked one can show it. The
        /// unlock animation runs only if the level is still pending. Scrolling happens whenever the
        /// level has an active item; a hidden level leaves the view unchanged.
        /// </summary>
        private void ShowUnlock(AbstractLevelData level, bool updateGrid = true) {
            AbstractLevelItem lastUnlockedItem = null;
            int count = Items.Count;
            for (int i = 0; i < count; i++) {
                AbstractLevelItem item = Items[i] as AbstractLevelItem;
                if (item && item.gameObject.IsActive()) {
                    item.EnableSparkle(false);
                    if (item.Level == level) {
                        lastUnlockedItem = item;
                    }
                }
            }
            if (lastUnlockedItem && lastUnlockedItem.Level.IsPendingUnlock) {
                lastUnlockedItem.EnableSparkle(true);
                lastUnlockedItem.PerformUnlock(updateGrid);
            }
            if (lastUnlockedItem) {
                ScrollTo(lastUnlockedItem);
            }
        }

        /// <summary>
        /// Only playable levels count. The first pending-unlock level wins at once; otherwise the
        /// last unlocked level in grid order is kept. Example: with A and B unlocked and C locked,
        /// B is chosen; if C is pending, C is chosen and its unlock animation plays.
        /// </summary>
        private void SelectCurrent() {
            AbstractLevelItem selected = null;
            int count = Items.Count;
            for (int i = 0; i < count; i++) {
                AbstractLevelItem item = Items[i] as AbstractLevelItem;
                if (item && item.gameObject.IsActive()) {
                    AbstractLevelData level = item.Level;
                    if (level is PlayableLevelData) {
                        if (level.IsPendingUnlock) {
                            selected = item;
                            break;
                        } else if (level.IsUnlocked) {
                            selected = item;
                        }
                    }
                }
            }
            if (selected && selected.Level.IsPendingUnlock) {
                selected.EnableSparkle(true);
                selected.PerformUnlock(true);
            }
            if (selected) {
                ScrollTo(selected);
            }
        }
    }
}
