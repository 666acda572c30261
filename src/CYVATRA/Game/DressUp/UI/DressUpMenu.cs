using System.Collections.Generic;
using elbeRo.Pooling;
using CYVATRA.Game.Costumes;
using CYVATRA.UI.Menu;
using UnityEngine;

namespace CYVATRA.Game.DressUp.UI
{
    /// <summary>
    /// The dress-up menu: one entry per visible item (hats, glasses, trails). A click buys an item the
    /// player does not own (coins) and puts an owned one on the current costume, or takes it off.
    /// </summary>
    public class DressUpMenu : UIMDSMenu
    {
        [SerializeField]
        private GameObject itemPrefab;

        [SerializeField]
        private Transform itemContainer;

        private readonly List<GameObject> itemInstances = new List<GameObject>();

        protected override void OnActivate()
        {
            base.OnActivate();
            UpdateData();
        }

        /// <summary>
        /// Rebuilds the entries; each is named after its item and its label tells price, owned or worn.
        /// </summary>
        public void UpdateData()
        {
            foreach (GameObject go in itemInstances)
            {
                if (go && !GameObjectPool.ReturnToPool(go))
                    Destroy(go);
            }
            itemInstances.Clear();

            foreach (EquipableItem item in EquipableItemDatabase.GetAllItems())
            {
                if (!item.IsVisible)
                    continue;

                GameObject go = itemPrefab ? GameObjectPool.Instantiate(itemPrefab, itemContainer ? itemContainer : cachedTransform) : new GameObject();
                go.name = item.Id;
                if (!itemPrefab)
                    go.transform.parent = itemContainer ? itemContainer : cachedTransform;

                UILabel label = go.GetComponentInChildren<UILabel>();
                if (label)
                    label.text = item == DressUp.GetEquippedItem(item.Category) ? "worn" : item.IsUnlocked ? "owned" : item.CoinPrice.ToString();

                EquipableItem clicked = item;
                UIEventListener.Get(go).onClick = g => HandleItemClicked(clicked);
                itemInstances.Add(go);
            }
        }

        private void HandleItemClicked(EquipableItem item)
        {
            if (item.IsUnlocked || item.TryBuy())
            {
                DressUp.ToggleEquip(item);
            }
            UpdateData();
        }
    }
}
