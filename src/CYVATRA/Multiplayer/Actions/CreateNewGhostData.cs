/*
 * Builds a fresh GhostData for the local player on state entry and stores it in the ghostRecording
 * parameter, where later steps can fill it in. Costume id, speed, air time and equipment come from
 * the current costume, and side and name come from the multiplayer state.
 */
using elbeRo.Pooling;
using CYVATRA.Game.Costumes;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Shop;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Show;
using CYVATRA.Show.Actions;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Create new Ghost Data")]
    public class CreateNewGhostData : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter ghostRecording;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            MultiplayerLevelData levelData = Runtime.LevelController.Level as MultiplayerLevelData;
            CostumeItem costumeItem = CostumeManager.CurrentCostume;

            GhostData ghostData = new GhostData();
            ghostData.CostumeId = costumeItem.CostumeId;
            ghostData.Speed = costumeItem.Speed;
            ghostData.AirTime = costumeItem.AirTime;
            ghostData.Side = MultiplayerUtilities.CurrentPlayerSide;
            ghostData.Username = MultiplayerManager.LocalPlayer.Name;
            ghostData.Equip = LocalPlayer.LoadEquip(costumeItem);
            ghostData.TricksetData = new List<GhostTricksetRecording>();

            // One null slot per trickset of the level, so a recording can later be stored by
            // trickset index; a level with three tricksets gets slots 0 to 2.
            for (int k = 0; k < levelData.Tricksets.Count; k++)
            {
                ghostData.TricksetData.Add(null);
            }

            ghostRecording.Value = ghostData;
        }
    }
}
