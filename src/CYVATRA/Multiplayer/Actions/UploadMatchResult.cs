/*
 * Reports the finished match to the multiplayer manager. A player without a league only marks the
 * placement match finished. Otherwise the ghost data is serialized to a string and sent with the
 * player id, selected costume, match result, league and opponent id.
 */
using elbeRo.Pooling;
using elbeRo.Serialization;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Level;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Score;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Score;
using CYVATRA.Show.Actions;
using CYVATRA.Shop;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Upload Match Result")]
    public class UploadMatchResult : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter ghostData;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (MultiplayerManager.LocalPlayer.League == LeagueType.None)
            {
                // don't upload placement match results!
                MultiplayerManager.PlacementMatchFinished();
            }
            else
            {
                // The cast gives null if the current level result is not a multiplayer result.
                MultiplayerLevelResult result = LevelManager.CurrentLevelResult as MultiplayerLevelResult;
                GhostData data = ghostData.Value as GhostData;

                string serializedData = CustomSerializer.SerializeToString(data);

                // OpponentId is -1 when there is no opponent entry, so the upload still carries a
                // value.
                MatchResultData matchData = new MatchResultData()
                {
                    PlayerId = MultiplayerManager.PlayerId,
                    CostumeId = CostumeManager.SelectedCostumeID,
                    Result = result.UserResult.Result,
                    League = MultiplayerManager.LocalPlayer.League,
                    GhostData = serializedData,
                    OpponentId = (MultiplayerManager.OpponentEntry == null) ? -1 : MultiplayerManager.OpponentEntry.PlayerId
                };

                MultiplayerManager.UploadMatchResult(matchData);
            }
        }
    }
}
