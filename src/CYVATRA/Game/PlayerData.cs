/*
 * Runtime description of one player in a match: name, icon, costume, movement stats, equipment,
 * agent and whether it is the local user. The score is not stored here but fetched from
 * ScoreManager.
 */
using elbeRo.Serialization;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Score;
using UnityEngine;
using CYVATRA.Game.Costumes;

namespace CYVATRA.Game
{
    public class PlayerData
    {
        #region Constructors
        public PlayerData(string name, SerializedSprite icon, CostumeItem costume, float speed, float airtime, EquipRecord equip, bool isUser)
        {
            this.PlayerName = name;
            this.PlayerIcon = icon;
            this.PlayerCostume = costume;

            this.IsUser = isUser;
            this.CurrentEquip = equip;

            this.Airtime = airtime;
            this.Speed = speed;
        } 
        #endregion

        #region Public Properties
        public string PlayerName { get; private set; }

        public SerializedSprite PlayerIcon { get; private set; }

        public CostumeItem PlayerCostume { get; set; }

        public float Speed { get; set; }

        public float Airtime { get; set; }

        public EquipRecord CurrentEquip { get; set; }

        /// <summary>
        /// Not set by the constructor; it stays null until assigned.
        /// </summary>
        public IPlayerAgent Agent { get; set; }

        public ScoreData ScoreData
        {
            get
            {
                // Looked up from ScoreManager with this instance on every access.
                return ScoreManager.GetScore(this);
            }
        }

        public bool IsUser { get; private set; }
        #endregion
    }
}
