/*
 * Multiplayer level data whose only change is handing out a GhostRecordingLevelController, so
 * recording levels start with the ghost recording show settings.
 */
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Level;
using CYVATRA.Score;
using CYVATRA.Show.Tricks;
using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.Multiplayer.Level
{
  public class GhostRecordingLevelData : MultiplayerLevelData
  {
    public override PlayableLevelController GetController()
    {
      return new GhostRecordingLevelController(this);
    }
  }
}
