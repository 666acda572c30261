/*
 * Builds the level tiles of the current world and keeps the scroll position on the relevant one.
 * FillGrid clears the grid, instantiates a pooled copy of the matching template for each visible
 * level according to its concrete type, and links each item back to this grid. After
 * initialization and on unlock or lock events, SelectCurrent scrolls to a level waiting on its
 * unlock sequence, or else to the last unlocked one, and starts that sequence when needed. A
 * set-level event scrolls to the tile of the given level.
 */
using CYVATRA.Level;
using elbeRo;
using elbeRo.Extensions;
using CYVATRA.Legacy;
using elbeRo.UI.Menu;
using UnityEngine;

namespace CYVATRA.UI.Level
{
    [AddComponentMenu("CYVATRA/UI/LevelSelectionGrid")]
    public sealed class UILevelSelectionGrid : UIGridExtended
    {
        /// <summary>
        /// FormerlySerializedAs keeps references saved under the old field name gridItemPrefab. The
        /// four fields are templates and are deactivated in Awake, so only their pooled copies show
        /// in the grid.
        /// </summary>
        [SerializeField]
        [UnityEngine.Serialization.FormerlySerializedAs("gridItemPrefab")]
        [elbeRo.VerifyNotNull]
        private GameObject   defaultLevelItem;

        [SerializeField]
        [elbeRo.VerifyNotNull]
        private GameObject   comingSoonLevelItem;

        [SerializeField]
        [elbeRo.VerifyNotNull]
        private GameObject   levelEditorItem;
        
        [SerializeField]
        [elbeRo.VerifyNotNull]
        private GameObject   coinModeLevelItem;

        protected override void Awake()
        {
            base.Awake();
            // The set-level listener is added in Awake, unlike the lock and unlock listeners in
            // OnEnable, so OnDisable does not remove it.
            Singleton<EventSystem>.Instance.AddListener<SetLevelEvent>(this.HandleSetLevelEvent);
            NGUITools.SetActive(defaultLevelItem, false);
            NGUITools.SetActive(comingSoonLevelItem, false);
            NGUITools.SetActive(levelEditorItem, false);
            NGUITools.SetActive(coinModeLevelItem, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            Singleton<EventSystem>.Instance.AddListener<UnlockLevelEvent<LevelCYVATRA>>(this.HandleUnlockLevelEvent);
            Singleton<EventSystem>.Instance.AddListener<LockLevelEvent<LevelCYVATRA>>(this.HandleLockLevelEvent);
        }

        protected override void OnDisable()
        {
            // Smooth scrolling is switched back on at every disable, so the next PostInit after
            // re-enabling passes true to SelectCurrent.
            useScrollTo = true;

            Singleton<EventSystem>.Instance.RemoveListener<UnlockLevelEvent<LevelCYVATRA>>(HandleUnlockLevelEvent);
            Singleton<EventSystem>.Instance.RemoveListener<LockLevelEvent<LevelCYVATRA>>(HandleLockLevelEvent);
            base.OnDisable();
        }

        private void HandleUnlockLevelEvent(UnlockLevelEvent<LevelCYVATRA> e)
        {
            // An unlock changes item saturation and sparkle, so the data is refreshed before the
            // item to scroll to is picked; a lock only re-selects.
            this.UpdateData();
            this.SelectCurrent(true);
        }

        private void HandleLockLevelEvent(LockLevelEvent<LevelCYVATRA> e)
        {
            this.SelectCurrent(true);
        }

        private void HandleSetLevelEvent(SetLevelEvent e)
        {
            // Only UILevelItem entries are matched: the as-cast yields null for other item kinds,
            // which are skipped. The loop stops at the first Id match.
            for (int i = 0, count = this.Items.Count; i < count; ++i)
            {
                UILevelItem item = this.Items[i] as UILevelItem;
                if (item && item.Level && item.Level.Id == e.Level.Id)
                {
                    ScrollTo(item);
                    break;
                }
            }
        }

        public override void FillGrid()
        {
            Grid.ClearItems();
            if (!LevelManagerCYVATRA.Instance)
            {
                Debug.LogError("UILevelSelectionGrid.FillGrid: LevelManager not set!");
                return;
            }

            if (LevelManagerCYVATRA.Instance.CurrentWorld == null)
            {
                Debug.LogError("UILevelSelectionGrid.FillGrid: LevelManager current world not set!");
                return;
            }

            // Hidden levels and levels of any other type are skipped; the rest are added in the
            // order of the world's level list.
            foreach (AbstractLevel level in LevelManagerCYVATRA.Instance.CurrentWorld.Level)
            {
                if (level.IsVisible)
                {
                    if (level is LevelCYVATRA)
                    {
                        InstantiateDefaultLevel(level as LevelCYVATRA);
                    }
                    else if (level is LevelCYVATRAComingSoon)
                    {
                        InstantiateComingSeenLevel(level as LevelCYVATRAComingSoon);
                    }
                    else if (level is LevelEditorPromo)
                    {
                        InstantiateLevelEditorPromo(level as LevelEditorPromo);
                    }
                    else if (level is CoinModeLevel)
                    {
                        InstantiateCoinModeLevel(level as CoinModeLevel);
                    }
                }
            }

            // Called once after all items are added, so the layout is computed a single time.
            Grid.Reposition();
        }

        private void InstantiateDefaultLevel(LevelCYVATRA level)
        {
            // Every item kind is placed under this grid at its position and scaled by the default
            // template's scale.
            var go = GameObjectPool.Instantiate(defaultLevelItem, transform, transform.position, null,
                                                defaultLevelItem.transform.localScale);
            // Activated explicitly because the template is kept inactive.
            NGUITools.SetActive(go, true);
            UILevelItem levelItem = go.GetComponent<UILevelItem>();
            levelItem.SetLevel(level);
            // Grid is set so the item can call back to it, as UILevelItem does after an ad unlock.
            levelItem.Grid = this;
        }

        private void InstantiateComingSeenLevel(LevelCYVATRAComingSoon level)
        {
            var go = GameObjectPool.Instantiate(comingSoonLevelItem, transform, transform.position, null,
                                                defaultLevelItem.transform.localScale);
            NGUITools.SetActive(go, true);
            UILevelCYVATRAComingSoonItem levelItem = go.GetComponent<UILevelCYVATRAComingSoonItem>();
            levelItem.SetLevel(level);
            levelItem.Grid = this;
        }
        
        private void InstantiateLevelEditorPromo(LevelEditorPromo level)
        {
            var go = GameObjectPool.Instantiate(levelEditorItem, transform, transform.position, null,
                                                defaultLevelItem.transform.localScale);
            NGUITools.SetActive(go, true);
            UILevelEditorPromoItem levelItem = go.GetComponent<UILevelEditorPromoItem>();
            levelItem.SetLevel(level);
            levelItem.Grid = this;
        }

        private void InstantiateCoinModeLevel(CoinModeLevel level)
        {
            var go = GameObjectPool.Instantiate(coinModeLevelItem, transform, transform.position, null,
                                                defaultLevelItem.transform.localScale);
            NGUITools.SetActive(go, true);
            UICoinModeLevelItem levelItem = go.GetComponent<UICoinModeLevelItem>();
            levelItem.SetLevel(level);
            levelItem.Grid = this;
        }

        protected override void PostInit()
        {
            base.PostInit();

            SelectCurrent(useScrollTo);
        }

        /// <summary>
        /// Walks the items in order. The first active item pending unlock with an unlock sequence
        /// wins and ends the loop; otherwise the last unlocked, settled item is kept. With levels 1
        /// to 3 unlocked and level 4 pending, level 4 is chosen and its sequence runs; with none
        /// pending, level 3 is chosen.
        /// </summary>
        private void SelectCurrent(bool smooth)
        {
            UILevelItem itemToScroll = null;

            if (LevelManagerCYVATRA.Instance)
            {
                for (int i = 0, count = Items.Count; i < count; ++i)
                {
                    UILevelItem item = Items[i] as UILevelItem;

                    if (item && item.gameObject.IsActive())
                    {
                        if (item.Level.IsPendingUnlock && item.Level.ShouldPerformUnlockSequence)
                        {
                            itemToScroll = item;
                            break;
                        }
                        else if (item.Level.IsUnlocked && !item.Level.IsPendingUnlock)
                        {
                            itemToScroll = item;
                        }
                    }
                }

                // The pending check is repeated because the chosen item may be the unlocked
                // fallback, which must not replay an unlock.
                if (itemToScroll && itemToScroll.Level.IsPendingUnlock && itemToScroll.Level.ShouldPerformUnlockSequence)
                {
                    itemToScroll.EnableSparkle(true);
                    itemToScroll.PerformUnlock();
                }

                if (itemToScroll)
                    ScrollTo(itemToScroll, smooth);
            }
        }
    }
}
