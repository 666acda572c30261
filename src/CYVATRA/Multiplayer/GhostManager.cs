/*
 * Holds the opponent ghost for a multiplayer match as shared static state. UpdateGhostData stores
 * the ghost, adjusts its equipment, builds the PlayerData shown for it, and puts the local player
 * on the side opposite the ghost. Passing null clears that PlayerData. CreateDummyGhost builds a
 * placeholder ghost with fixed stats, single-point recordings and a random equip.
 */
using System.Collections.Generic;
using CYVATRA.Shop;
using elbeRo.Extensions;
using elbeRo.Pooling;
using CYVATRA.Game;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.Dolphin;
using CYVATRA.Level;
using CYVATRA.Multiplayer.Utilities;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  public static class GhostManager
  {
    public static GhostData CurrentGhostData { get; private set; }

    public static PlayerData CurrentGhostPlayerData { get; private set; }

    public static void UpdateGhostData(GhostData newGhost)
    {
      GhostManager.CurrentGhostData = newGhost;
      // Null clears only the ghost PlayerData; MultiplayerUtilities.CurrentPlayerSide keeps its
      // last value.
      if (GhostManager.CurrentGhostData != null)
      {
        CostumeItem costumeItem = CostumeDatabase.GetCostumeItem(GhostManager.CurrentGhostData.CostumeId);
        // The ghost gets a random equip derived from the local player's equip in two cases: when
        // it wears the same costume as the local player, or when it has no initialized equip.
        if (GhostManager.CurrentGhostData.CostumeId == CostumeManager.CurrentCostume.CostumeId || GhostManager.CurrentGhostData.Equip == null || !GhostManager.CurrentGhostData.Equip.Initialized)
          GhostManager.CurrentGhostData.Equip = CostumeEquip.GenerateRandomEquip(LocalPlayer.LoadEquip(CostumeManager.CurrentCostume));
        GhostManager.CurrentGhostData.Equip.EquipItem(Settings.DefaultGhostTrail);
        // Removes whichever of Head or Body the ghost trail does not use: a Body trail clears
        // Head, and a trail in any other slot clears Body.
        GhostManager.CurrentGhostData.Equip.RemoveItem(Settings.DefaultGhostTrail.ItemSlot == EquipSlotType.Body ? EquipSlotType.Head : EquipSlotType.Body);
        GhostManager.CurrentGhostPlayerData = new PlayerData(GhostManager.CurrentGhostData.Username, costumeItem.PreviewImage, costumeItem, GhostManager.CurrentGhostData.Speed, GhostManager.CurrentGhostData.AirTime, GhostManager.CurrentGhostData.Equip, false);
        // The local player always takes the opposite side; for example, a Left ghost puts the
        // player on Right.
        MultiplayerUtilities.CurrentPlayerSide = GhostManager.CurrentGhostData.Side == Show.Side.Left ? Show.Side.Right : Show.Side.Left;
      }
      else
        GhostManager.CurrentGhostPlayerData = null;
    }

    public static GhostData CreateDummyGhost(Show.Side side)
    {
      GhostData ghostData = new GhostData();
      ghostData.CostumeId = 2;
      ghostData.Speed = 0.2f;
      ghostData.AirTime = 0.2f;
      ghostData.Username = "<Dummy>";
      ghostData.Side = side;
      List<GhostTricksetRecording> ghostTricksetRecordingList = new List<GhostTricksetRecording>();
      // Builds twenty recordings, each holding one time point at time 0. The point is at x -15 for
      // the left side or x 15 for the right, with y 40.
      for (int index = 0; index < 20; ++index)
      {
        GhostTricksetRecording ghostTricksetRecording = new GhostTricksetRecording();
        ghostTricksetRecording.TimePoints = new List<TimePoint>();
        ghostTricksetRecording.TimePoints.Add(new TimePoint(new Vector3(side == Show.Side.Left ? -15 : 15, 40f, 0.0f), 0.0f));
        ghostTricksetRecordingList.Add(ghostTricksetRecording);
      }
      ghostData.TricksetData = ghostTricksetRecordingList;
      ghostData.Equip = CostumeEquip.GenerateRandomEquip(LocalPlayer.LoadEquip(CostumeManager.CurrentCostume));
      return ghostData;
    }
  }
}
