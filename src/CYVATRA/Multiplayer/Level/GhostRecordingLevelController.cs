/*
 * Level controller for recording a ghost. It starts the show with the ghost recording settings
 * instead of the base start, then assigns the left and right players by the local player's side,
 * just as the multiplayer controller does.
 */
using CYVATRA.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Show;

namespace CYVATRA.Multiplayer.Level
{
  public class GhostRecordingLevelController : MultiplayerLevelController
  {
    public GhostRecordingLevelController(GhostRecordingLevelData level)
      : base(level)
    {
    }

    public override void StartShowRuntime()
    {
      this.CurrentShowRuntime = ShowRuntimeManager.StartShow(Settings.GhostRecordingShowSettings, this);
      // The local player takes the current side and the ghost takes the other.
      bool isLeft = MultiplayerUtilities.CurrentPlayerSide == Show.Side.Left;
      MultiplayerUtilities.LeftPlayer = !isLeft ? GhostManager.CurrentGhostPlayerData : LocalPlayer.CurrentPlayerData;
      MultiplayerUtilities.RightPlayer = !isLeft ? LocalPlayer.CurrentPlayerData : GhostManager.CurrentGhostPlayerData;
    }
  }
}
