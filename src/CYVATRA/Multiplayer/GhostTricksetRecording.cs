/*
 * Serializable recording of one trickset run: the sampled time points, the trickset referenced by
 * id, and the side played. The trickset itself lives only in a cached AssetRef resolved from the
 * stored id, so only the id passes through serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using elbeRo.Database;
using elbeRo.Serialization;
using CYVATRA.Show.Tricks;
using CYVATRA.Show;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  [DataContract, Serializable]
  public class GhostTricksetRecording
  {
    [SerializeField, DataMember]
    private List<TimePoint> timePoints;
    /// <summary>
    /// Marked as added in version 2, so data without the trickset reference or side still
    /// deserializes.
    /// </summary>
    [SerializeField, DataMember, OptionalField(VersionAdded = 2)]
    private TricksetRef tricksetRef;
    [SerializeField, DataMember, OptionalField(VersionAdded = 2)]
    private Side side;
    /// <summary>
    /// Not serialized; it is rebuilt from tricksetRef on first access.
    /// </summary>
    private AssetRef<AbstractTrickset> assetRef;

    [IgnoreDataMember]
    public List<TimePoint> TimePoints
    {
      get
      {
        return this.timePoints;
      }
      set
      {
        this.timePoints = value;
      }
    }

    [IgnoreDataMember]
    public AbstractTrickset Trickset
    {
      get
      {
        // Returns null when there is neither a cached reference nor a stored id. Otherwise the
        // AssetRef is created once from the id and then reused.
        if (this.assetRef == null && this.tricksetRef == null)
          return null;
        if (this.assetRef == null)
          this.assetRef = new AssetRef<AbstractTrickset>(this.tricksetRef.id);
        return (AbstractTrickset) this.assetRef;
      }
      set
      {
        // Assigning a trickset also writes its id into tricksetRef, creating it if needed, so the
        // serialized id follows the assigned asset.
        this.assetRef = (AssetRef<AbstractTrickset>) value;
        if (this.tricksetRef == null)
          this.tricksetRef = new TricksetRef();
        this.tricksetRef.id = this.assetRef.Id;
      }
    }

    [IgnoreDataMember]
    public Side Side
    {
      get
      {
        return this.side;
      }
      set
      {
        this.side = value;
      }
    }
  }
}
