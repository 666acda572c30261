/*
 * Serializable holder for a trickset's id, which lets recordings store the trickset by id for both
 * DataContract and Unity serialization.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  [DataContract, Serializable]
  public class TricksetRef
  {
    [SerializeField, DataMember]
    public string id;
  }
}
