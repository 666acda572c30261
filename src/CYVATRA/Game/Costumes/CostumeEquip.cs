/*
 * Spawns a costume's equipped items into per-category nodes and keeps them in step with the
 * cloud-saved equip. Each EquipCategoryNode has one category. The spawn and remove methods run
 * over all nodes and act only on the nodes whose category matches. A saved choice is stored under
 * a key built from the costume id and the category. SetEquippedItem writes that key and sends an
 * EquipChangedEvent, which each enabled CostumeEquip handles by spawning that category again from
 * the save. After InitializeEquip receives a record, such as one from GenerateRandomEquip,
 * InitializeEquip and GetEquippedItems take items from that record instead of the save.
 */
using System;
using System.Collections.Generic;
using CYVATRA.Events.Costumes;
using UnityEngine;
using elbeRo.General;
using elbeRo.EventSystems;
using elbeRo.Pooling;

namespace CYVATRA.Game.Costumes
{
    public class CostumeEquip : CachedMonoBehaviour
    {
        /// <summary>
        /// Serialized but hidden from the inspector; FixEquipNodes builds the list with one node
        /// per EquipCategory.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private List<EquipCategoryNode> equipNodes;

        /// <summary>
        /// Costume whose saved equip the spawn methods read, and which GetEquippedItems reads when
        /// no record is set.
        /// </summary>
        public int CostumeID { get; set; }

        /// <summary>
        /// Set for a costume that wears a given record (a ghost) instead of the saved equip.
        /// </summary>
        private EquipRecord equipRecord;

        protected override void OnEnable()
        {
            base.OnEnable();

            // The listener is added only while the component is enabled, and OnDisable removes the
            // same handler, so disabled costumes do not respawn on equip changes.
            Singleton<EventSystem>.Instance.AddListener<EquipChangedEvent>(HandleEquipChangedEvent);
        }

        private void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<EquipChangedEvent>(HandleEquipChangedEvent);
        }

        /// <summary>
        /// Checks nodes in list order and returns the first container found for the slot. If no
        /// node has one, it falls back to this object's transform.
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
            // Respawns every node from the save for CostumeID, whether or not a record is set.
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

        /// <summary>
        /// Shows the item on the nodes of its category without writing the save. The item must not
        /// be null, because its Category is read.
        /// </summary>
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
        /// Example key: costume 3 and category Trail give "Costume.3.Equipped.Trail". When nothing
        /// is saved, the null default is passed on to GetItemByGUID.
        /// </summary>
        public static EquipableItem GetEquippedItem(int costumeId, EquipCategory category)
        {
            var itemId = CloudSave.GetString(string.Format("Costume.{0}.Equipped.{1}", costumeId, category.ToString()), null);

            return EquipableItemDatabase.GetItemByGUID(itemId);
        }

        public static void SetEquippedItem(int costumeId, EquipCategory category, EquipableItem item)
        {
            // A null item clears the category by saving null. A non-null item is saved only if its
            // Category matches; otherwise nothing is written and no event is sent.
            if (item == null || item.Category == category)
            {
                CloudSave.SetString(string.Format("Costume.{0}.Equipped.{1}", costumeId, category.ToString()), item ? item.Id : null);
                // The event comes from the object pool and carries the category, so listeners
                // respawn only that category.
                Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<EquipChangedEvent>(e => e.Category = category));
            }
            else Debug.LogWarning("item category does not match the given item!");
        }

        /// <summary>
        /// Wears the record's items instead of the saved ones, one per category node; the trail is
        /// left to the spawner's buoyancy (GhostSpawner.ApplyTrail), which would else show it twice.
        /// </summary>
        public void InitializeEquip(EquipRecord record)
        {
            // The record must be stored before spawning, because GetEquippedItems reads it.
            equipRecord = record;
            // Find(i => true) takes the first of the category's items, or null when there are
            // none.
            ExecuteForAllEquipNodes(n => n.SpawnItemInstance(n.Category == EquipCategory.Trail ? null : GetEquippedItems(n.Category).Find(i => true)));
        }

        /// <summary>
        /// The items worn in the category: from the record when one was given, else the saved item.
        /// </summary>
        public List<EquipableItem> GetEquippedItems(EquipCategory category)
        {
            List<EquipableItem> items = new List<EquipableItem>();
            if (equipRecord != null)
            {
                // Every slot of the record is checked and each item in this category is kept, so
                // one category can yield several items.
                foreach (EquipSlotType slot in Enum.GetValues(typeof(EquipSlotType)))
                {
                    EquipableItem item = equipRecord.GetEquippedItem(slot);
                    if (item && item.Category == category) items.Add(item);
                }
            }
            else
            {
                EquipableItem item = GetEquippedItem(CostumeID, category);
                if (item) items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// A record with a random item for each slot, another item than the given record's, so the
        /// ghost looks different from the player.
        /// </summary>
        public static EquipRecord GenerateRandomEquip(EquipRecord from)
        {
            EquipRecord record = new EquipRecord();
            List<EquipableItem> all = EquipableItemDatabase.GetAllItems();
            foreach (EquipSlotType slot in Enum.GetValues(typeof(EquipSlotType)))
            {
                // With no source record, current is null, so every item for the slot is a
                // candidate.
                EquipableItem current = from != null ? from.GetEquippedItem(slot) : null;
                List<EquipableItem> others = all.FindAll(i => i && i.ItemSlot == slot && i != current);
                // The integer Random.Range excludes its upper bound, so 3 candidates give index 0,
                // 1 or 2. A slot with no other item stays empty in the new record.
                if (others.Count > 0) record.EquipItem(others[UnityEngine.Random.Range(0, others.Count)]);
            }
            return record;
        }

        private void HandleEquipChangedEvent(EquipChangedEvent e)
        {
            SpawnEquippedItemsOfCategory(e.Category);
        }

        /// <summary>
        /// A null action does nothing; nodes run in list order.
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

        /// <summary>
        /// Editor-only repair. It adds a node for each missing EquipCategory, then removes null
        /// nodes and nodes whose category is no longer in the enum, and lets each remaining node
        /// fix its slots.
        /// </summary>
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

                // Walks backwards so that removing a node does not shift the nodes still to be
                // visited.
                i = equipNodes.Count;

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
