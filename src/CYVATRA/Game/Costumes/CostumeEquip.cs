using System;
using System.Collections.Generic;
using CYVATRA.Events.Costumes;
using UnityEngine;
using elbeRo.General;
using elbeRo.EventSystems;
using elbeRo.Pooling;

namespace CYVATRA.Game.Costumes
{
    /// <summary>
    /// Spawns a costume's equipped items under category nodes and respawns a category whenever its
    /// saved item changes.
    /// </summary>
    public class CostumeEquip : CachedMonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        private List<EquipCategoryNode> equipNodes;

        public int CostumeID { get; set; }

        /// <summary>
        /// Listener is paired with removal in OnDisable, so disabled instances ignore equip
        /// changes.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Singleton<EventSystem>.Instance.AddListener<EquipChangedEvent>(HandleEquipChangedEvent);
        }

        private void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<EquipChangedEvent>(HandleEquipChangedEvent);
        }

        /// <summary>
        /// The first node that has a container wins; otherwise the object's own transform is
        /// returned.
        /// </summary>
        public Transform GetContainerForSlotType(EquipSlotType slotType)
        {
            for (int i = 0; i < equipNodes.Count; i++)
            {
                Transform t = equipNodes[i].GetContainerForSlotType(slotType);

                if (t)
                    return t;
            }

            return cachedTransform;
        }

        public void SpawnAllEquippedItems()
        {
            // Spawns the saved item for every node, including a null item where nothing is saved.
            ExecuteForAllEquipNodes(n => n.SpawnItemInstance(GetEquippedItem(CostumeID, n.Category)));
        }

        public void SpawnEquippedItemsOfCategory(EquipCategory category)
        {
            ExecuteForAllEquipNodes(n =>
            {
                if (n.Category == category)
                    n.SpawnItemInstance(GetEquippedItem(CostumeID, category));
            });
        }

        public void SpawnItem(EquipableItem item)
        {
            ExecuteForAllEquipNodes(n =>
            {
                if (n.Category == item.Category)
                    n.SpawnItemInstance(item);
            });
        }

        public void RemoveItem(EquipCategory category)
        {
            ExecuteForAllEquipNodes(n =>
            {
                if (n.Category == category)
                    n.ClearItemInstance();
            });
        }

        /// <summary>
        /// Saved key format: "Costume.3.Equipped.Hat" holds an item id.
        /// </summary>
        public static EquipableItem GetEquippedItem(int costumeId, EquipCategory category)
        {
            var itemId = CloudSave.GetString(string.Format("Costume.{0}.Equipped.{1}", costumeId, category.ToString()), null);

            return EquipableItemDatabase.GetItemByGUID(itemId);
        }

        /// <summary>
        /// A null item clears the slot; an item of a different category is refused with a warning
        /// and no event is sent.
        /// </summary>
        public static void SetEquippedItem(int costumeId, EquipCategory category, EquipableItem item)
        {
            if (item == null || item.Category == category)
            {
                // Writes first and then sends the event, because listeners read the saved value
                // back.
                CloudSave.SetString(string.Format("Costume.{0}.Equipped.{1}", costumeId, category.ToString()), item ? item.Id : null);
                Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<EquipChangedEvent>(e => e.Category = category));
            }
            else Debug.LogWarning("item category does not match the given item!");
        }

        private void HandleEquipChangedEvent(EquipChangedEvent e)
        {
            SpawnEquippedItemsOfCategory(e.Category);
        }

        /// <summary>
        /// Expects equipNodes to be assigned; a null list throws here.
        /// </summary>
        private void ExecuteForAllEquipNodes(Action<EquipCategoryNode> action)
        {
            if (action != null)
            {
                for (int i = 0; i < equipNodes.Count; i++)
                {
                    action(equipNodes[i]);
                }
            }
        }

        private void OnReturnedToPool()
        {
            ExecuteForAllEquipNodes(n => n.ClearItemInstance());
        }

        [ContextMenu("Fix Equip Nodes")]
        public void FixEquipNodes()
        {
            if (Application.isEditor)
            {
                if (equipNodes == null) equipNodes = new List<EquipCategoryNode>();

                List<EquipCategory> categories = new List<EquipCategory>((EquipCategory[])Enum.GetValues(typeof(EquipCategory)));

                int i;

                for (i = 0; i < categories.Count; i++)
                {
                    EquipCategory category = categories[i];

                    if (equipNodes.Find(n => n.Category == category) == null)
                    {
                        equipNodes.Add(new EquipCategoryNode(category));
                    }
                }

                i = equipNodes.Count;

                // Walks backwards so removing entries does not skip the next one.
                while (--i >= 0)
                {
                    EquipCategoryNode node = equipNodes[i];

                    if (node == null || !categories.Contains(node.Category))
                        equipNodes.Remove(node);
                    else node.FixEquipSlots();
                }
            }
        }
    }
}
