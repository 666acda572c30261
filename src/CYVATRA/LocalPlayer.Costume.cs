using System;
using elbeRo.EventSystems;
using CYVATRA.Events.Costumes;
using CYVATRA.Game;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.Dolphin;
using CYVATRA.GameLogic;
using CYVATRA.Shop;
using UnityEngine;

namespace CYVATRA
{
    /// <summary>
    /// The player's costume: the data the show and the score follow, the equipment and the skill
    /// upgrades.
    /// </summary>
    public sealed partial class LocalPlayer
    {
        private static PlayerData currentPlayerData;

        /// <summary>
        /// One lasting object (scores are kept per PlayerData); it takes over the current costume
        /// with its skills and equipment whenever that changed.
        /// </summary>
        public static PlayerData CurrentPlayerData
        {
            get
            {
                CostumeItem costume = CostumeManager.CurrentCostume;
                if (currentPlayerData == null)
                {
                    currentPlayerData = new PlayerData("You", costume ? costume.PreviewImage : null, null, 0f, 0f, null, true);
                }
                if (costume && currentPlayerData.PlayerCostume != costume)
                {
                    currentPlayerData.PlayerCostume = costume;
                    currentPlayerData.Speed = costume.Speed;
                    currentPlayerData.Airtime = costume.AirTime;
                    currentPlayerData.CurrentEquip = LoadEquip(costume);
                }
                return currentPlayerData;
            }
        }

        /// <summary>
        /// The items the player has put on this costume, one per category.
        /// </summary>
        public static EquipRecord LoadEquip(CostumeItem costume)
        {
            EquipRecord equip = new EquipRecord();
            foreach (EquipCategory category in Enum.GetValues(typeof(EquipCategory)))
            {
                equip.EquipItem(CostumeEquip.GetEquippedItem(costume.CostumeId, category));
            }
            return equip;
        }

        #region Upgrades
        public static UpgradeError TryUpgradeSpeed(CostumeItem costume)
        {
            return TryUpgrade(costume, Skill.Speed);
        }

        public static UpgradeError TryUpgradeAirTime(CostumeItem costume)
        {
            return TryUpgrade(costume, Skill.Airtime);
        }

        /// <summary>
        /// How often the skill of this costume was upgraded (kept in the cloud save).
        /// </summary>
        public static int GetUpgradeLevel(CostumeItem costume, Skill skill)
        {
            return CloudSave.GetInt(string.Format("Costume.{0}.Upgrade.{1}", costume.CostumeId, skill), Mathf.Max);
        }

        /// <summary>
        /// One level up for the price of that level (GameSettings.UpgradePrices); the prices' count
        /// is the highest level.
        /// </summary>
        private static UpgradeError TryUpgrade(CostumeItem costume, Skill skill)
        {
            int level = GetUpgradeLevel(costume, skill);
            if (level >= GameSettings.UpgradePrices.Count)
            {
                return UpgradeError.MaxLevelReached;
            }
            if (!RemoveCredits(GameSettings.UpgradePrices[level], MoneyType.Coin, "Upgrade", skill.ToString()))
            {
                return UpgradeError.NotEnoughCredits;
            }
            CloudSave.SetInt(string.Format("Costume.{0}.Upgrade.{1}", costume.CostumeId, skill), level + 1, Mathf.Max);
            EventSystem.Instance.SendEvent<CostumeUpgradeEvent>(e =>
            {
                e.Costume = costume;
                e.Skill = skill;
            });
            return UpgradeError.None;
        }
        #endregion
    }
}
