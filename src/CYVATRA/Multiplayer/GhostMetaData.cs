/*
 * Plain record of a ghost's player stats (username, costume id, speed, air time and equip) that
 * both Newtonsoft JSON and Unity can serialize.
 */
using CYVATRA.Game.Costumes;
using Newtonsoft.Json;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  public class GhostMetaData
  {
    /// <summary>
    /// Newtonsoft writes the private fields under their own names, and the public properties are
    /// JsonIgnore, so each value appears once. For example, AirTime is stored under the key
    /// airtime.
    /// </summary>
    [SerializeField, JsonProperty]
    private string username;
    [SerializeField, JsonProperty]
    private int costumeId;
    [SerializeField, JsonProperty]
    private float speed;
    [SerializeField, JsonProperty]
    private float airtime;
    [SerializeField, JsonProperty]
    private EquipRecord equip;

    [JsonIgnore]
    public int CostumeId
    {
      get
      {
        return this.costumeId;
      }
      set
      {
        this.costumeId = value;
      }
    }

    [JsonIgnore]
    public float Speed
    {
      get
      {
        return this.speed;
      }
      set
      {
        this.speed = value;
      }
    }

    [JsonIgnore]
    public float AirTime
    {
      get
      {
        return this.airtime;
      }
      set
      {
        this.airtime = value;
      }
    }

    [JsonIgnore]
    public string Username
    {
      get
      {
        return this.username;
      }
      set
      {
        this.username = value;
      }
    }

    [JsonIgnore]
    public EquipRecord Equip
    {
      get
      {
        return this.equip;
      }
      set
      {
        this.equip = value;
      }
    }
  }
}
