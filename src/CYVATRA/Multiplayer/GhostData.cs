/*
 * Serializable record of one ghost run: the player's name, side, costume, equipment, speed and air
 * time stats, and a list of trickset recordings. The private fields carry the data for both
 * Json.NET and Unity serialization. The public properties are JSON-ignored, so the JSON uses the
 * field names such as airtime and tricksetData.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using System.Collections.Generic;
using CYVATRA.Show;
using CYVATRA.Game.Costumes;

namespace CYVATRA.Multiplayer
{
    [Serializable]
    public class GhostData
    {
        /// <summary>
        /// Excluded from Unity serialization; nothing here reads or writes it.
        /// </summary>
        [JsonProperty]
        [NonSerialized]
        [Obsolete]
        int multiplayerVersion;
        [JsonProperty]
        [SerializeField]
        string username;
        [JsonProperty]
        [SerializeField]
        Side side;
        [JsonProperty]
        [SerializeField]
        int costumeId;
        [JsonProperty]
        [SerializeField]
        float speed;
        [JsonProperty]
        [SerializeField]
        float airtime;
        [JsonProperty]
        [SerializeField]
        int score;
        [JsonProperty]
        [SerializeField]
        EquipRecord equip;
        /// <summary>
        /// GhostControls.StartGhost plays one entry of this list at a time.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        List<GhostTricksetRecording> tricksetData;

        [JsonIgnore]
        public List<GhostTricksetRecording> TricksetData
        {
            get
            {
                return tricksetData;
            }
            set
            {
                tricksetData = value;
            }
        }
        [JsonIgnore]
        public Side Side
        {
            get
            {
                return side;
            }
            set
            {
                side = value;
            }
        }
        [JsonIgnore]
        public int CostumeId
        {
            get
            {
                return costumeId;
            }
            set
            {
                costumeId = value;
            }
        }
        /// <summary>
        /// Used twice: GhostControls sets the ghost's speed limit against the buff range, and Ghost
        /// compares it with a player's costume speed to decide who bounces.
        /// </summary>
        [JsonIgnore]
        public float Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }
        /// <summary>
        /// Lowers the ghost's airborne downward force in GhostControls, with higher values giving
        /// longer jumps.
        /// </summary>
        [JsonIgnore]
        public float AirTime
        {
            get
            {
                return airtime;
            }
            set
            {
                airtime = value;
            }
        }
        /// <summary>
        /// Still serialized through its field, but marked obsolete for code use.
        /// </summary>
        [Obsolete("Not used anymore (ex. Editor)")]
        [JsonIgnore]
        public int Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
            }
        }
        [JsonIgnore]
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }

        /// <summary>
        /// Passed to the spawner together with CostumeId when the ghost is initialized.
        /// </summary>
        [JsonIgnore]
        public EquipRecord Equip
        {
            get
            {
                return equip;
            }
            set
            {
                equip = value;
            }
        }
    }
}
