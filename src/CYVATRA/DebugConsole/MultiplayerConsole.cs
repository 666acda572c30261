/*
 * Draws an immediate-mode debug panel named "Multiplayer" for viewing and changing the local
 * player's multiplayer ID, placement, player side and ghost toggle, and for listing tricksets with
 * their ghost recording counts. OnGUI hands off to DrawMultiplayerGUI, which lays out the player,
 * placement and ghost rows and then calls DrawGhostRecordingGUI for the trickset list. That list
 * reads cachedTricksetRecordingInfos, which only RefreshTricksetRecordingInfoCache fills, so it
 * stays empty until the refresh button is pressed. The placement buttons start a chain of server
 * requests in which each step runs only inside the previous step's callback.
 */
using System.Collections.Generic;
using elbeRo.Debugging;
using elbeRo.Debugging.Console;
using elbeRo.Pooling;
using elbeRo.Singleton;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using CYVATRA.Level;
using System.IO;
using UnityEngine;

namespace CYVATRA.DebugConsole
{
    public class MultiplayerConsole : AbstractConsole
    {
        /// <summary>
        /// Kept between OnGUI calls so the trickset list holds its scroll offset, since
        /// BeginScrollView returns the updated offset each frame.
        /// </summary>
        private Vector2 tricksetScrollPos;
        private string newUserName                        = string.Empty;
        private string currentUserName                    = string.Empty;
        /// <summary>
        /// -2 means the manager's ID has not been read yet. The first draw copies
        /// MultiplayerManager.PlayerId into this field, and after that it holds whatever is typed
        /// into the ID field. Typing -2 or lower makes the next draw reload the manager's ID.
        /// </summary>
        private int playerId                              = -2;

        /// <summary>
        /// Holds one entry per multiplayer trickset with its four recording counts. It is rebuilt
        /// only by RefreshTricksetRecordingInfoCache, so directories are scanned when asked for
        /// rather than on every repaint.
        /// </summary>
        private List<TricksetRecordingsInfo> cachedTricksetRecordingInfos = new List<TricksetRecordingsInfo>();

        public override string Name
        {
            get { return "Multiplayer"; }
        }

        public override void OnGUI()
        {
            DrawMultiplayerGUI();
        }

        private void DrawMultiplayerGUI()
        {
            // Saved so each highlighted button can restore the colours, and later controls draw
            // with the normal skin.
            Color originColor = GUI.backgroundColor;
            Color originContentColor = GUI.contentColor;

            // Widths come from the screen width. For example, a 1024-pixel screen gives width 1000
            // and labelW 333, using integer division.
            int width    = Screen.width - 24;
            int labelW   = width / 3;

            using(new GUILayout.VerticalScope())
            {
                GUILayout.Label("Player", GUILayout.Width(labelW));
                using (new GUILayout.HorizontalScope())
                {
                    int otherColW = (width - labelW) / 4;
                    PlayerModel player = MultiplayerManager.LocalPlayer;
                    GUILayout.Label("User: " + (player == null ? "<Player>" : player.Name), GUILayout.Width(labelW));
                    GUI.enabled = true;

                    // Loads the manager's ID only while the field still holds the -2 marker, so
                    // edits in the field survive later frames.
                    if(playerId <= -2)
                        playerId = MultiplayerManager.PlayerId;
                    // Passes -1 to ChangePlayerId, not the edited field value.
                    if (GUILayout.Button("Create new Player"))
                        MultiplayerManager.ChangePlayerId(-1);
                    playerId = elbeRo.Debugging.GUIUtility.IntField("Player ID: ", playerId);
                    // The edited ID reaches the manager only when this button is clicked.
                    if (GUILayout.Button("Apply new ID"))
                        MultiplayerManager.ChangePlayerId(playerId);
                }
                GUILayout.Label("Placement", GUILayout.Width(labelW));
                using (new GUILayout.HorizontalScope())
                {
                    // Each placement button runs the full new-player flow with its own score: 0,
                    // 8000 or 16000.
                    if (GUILayout.Button("Placement Bronze"))
                        CreateNewPlayerLoginAndSetPlacementMatch(0);
                    if (GUILayout.Button("Placement Silver"))
                        CreateNewPlayerLoginAndSetPlacementMatch(8000);
                    if (GUILayout.Button("Placement Gold"))
                        CreateNewPlayerLoginAndSetPlacementMatch(16000);
                }

                GUILayout.Label("Ghost recording", GUILayout.Width(labelW));
                using (new GUILayout.HorizontalScope())
                {
                    Side current = MultiplayerUtilities.CurrentPlayerSide;
                    // Draws one button per Side value, and they share the width after the label.
                    // With the example widths each gets (1000 - 333) / count.
                    Side[] list = (Side[])System.Enum.GetValues(typeof(Side));
                    int menuWidth = (width - labelW) / list.Length;

                    GUILayout.Label("Current Player Side: ", GUILayout.Width(labelW));
                    for (int i = 0; i < list.Length; i++)
                    {
                        // The current side gets a green background and yellow text. The colours
                        // are restored right after the button, so only that button is highlighted.
                        GUI.backgroundColor = list[i] == current ? Color.green : originColor;
                        GUI.contentColor = list[i] == current ? Color.yellow : originContentColor;
                        if (GUILayout.Button(list[i].ToString(), GUILayout.Width(menuWidth)))
                            MultiplayerUtilities.CurrentPlayerSide = list[i];
                        GUI.contentColor = originContentColor;
                        GUI.backgroundColor = originColor;
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    bool current = MultiplayerUtilities.GhostEnabled;
                    // A two-entry list of true and false lets the ghost toggle reuse the same
                    // highlighted-button loop as the sides. With the example widths each button is
                    // (1000 - 333) / 2 = 333 pixels. The list is disposed when the using block
                    // ends.
                    using (CachedList<bool> list = new CachedList<bool> { true, false })
                    {
                        int menuWidth = (width - labelW) / list.Count;
                        GUILayout.Label("Ghost enabled: ", GUILayout.Width(labelW));
                        for (int i = 0; i < list.Count; i++)
                        {
                            GUI.backgroundColor = list[i] == current ? Color.green : originColor;
                            GUI.contentColor = list[i] == current ? Color.yellow : originContentColor;
                            if (GUILayout.Button(list[i].ToString(), GUILayout.Width(menuWidth)))
                                MultiplayerUtilities.GhostEnabled = list[i];
                            GUI.contentColor = originContentColor;
                            GUI.backgroundColor = originColor;
                        }
                    }

                }

                DrawGhostRecordingGUI();
            }
        }


        /// <summary>
        /// Lists the cached trickset infos in a scroll view. Each row shows the name, the
        /// integrated and recorded counts per side, and a button that starts a recording level for
        /// that trickset. The counts change only after Refresh Tricksets is clicked.
        /// </summary>
        private void DrawGhostRecordingGUI()
        {
            if (GUILayout.Button("Refresh Tricksets"))
            {
                RefreshTricksetRecordingInfoCache();
            }
            // Must be matched by the EndScrollView that follows the loop.
            tricksetScrollPos = GUILayout.BeginScrollView(tricksetScrollPos);
            for (int i = 0; i < cachedTricksetRecordingInfos.Count; i++)
            {
                TricksetRecordingsInfo info = cachedTricksetRecordingInfos[i];
                using (new GUILayout.HorizontalScope(GUI.skin.box))
                {
                    GUILayout.Label(info.trickset.name);
                    GUILayout.FlexibleSpace();
                    using (new GUILayout.VerticalScope())
                    {
                        using (new GUILayout.HorizontalScope())
                        {
                            GUILayout.Label("Integrated: left: " + info.integratedRecordsLeft.ToString());
                            GUILayout.Label("right: " + info.integratedRecordsRight.ToString());
                        }
                        using (new GUILayout.HorizontalScope())
                        {
                            GUILayout.Label("Recorded: left: " + info.recordedRecordsLeft.ToString());
                            GUILayout.Label(" right: " + info.recordedRecordsRight.ToString());
                        }
                    }
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button("Start recording"))
                    {
                        StartGhostRecordingLevel(info.trickset);
                    }
                }
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Counts recordings for one trickset and side. Integrated counts come from
        /// MultiplayerUtilities.GetAllTricksetRecordings. Recorded counts are the files in the
        /// GetGhostRecordPath(false, name) directory whose names contain the side name and end in
        /// json, for example "*Left*json" for Side.Left. A missing directory gives 0.
        /// </summary>
        private int GetRecordsForTrickset(AbstractTrickset trickset, bool isIntegrated, Side side)
        {
            if (isIntegrated)
            {
                return MultiplayerUtilities.GetAllTricksetRecordings(trickset, side).Count;
            }

            string path = MultiplayerUtilities.GetGhostRecordPath(false, trickset.name);

            if (Directory.Exists(path))
            {
                return Directory.GetFiles(path, "*" + side.ToString() + "*json").Length;
            }

            return 0;
        }

        /// <summary>
        /// Replaces the ghost recording level's trickset list with a one-element list holding only
        /// this trickset. It then starts that level through MultiplayerUtilities, passing null as
        /// the first argument.
        /// </summary>
        private void StartGhostRecordingLevel(MultiplayerTrickset trickset)
        {
            GhostRecordingLevelData gLevel = Settings.GhostRecordingLevel;
            gLevel.Tricksets = new List<AbstractTrickset> { trickset };
            MultiplayerUtilities.StartMultiplayerLevel(null, gLevel);
        }


        /// <summary>
        /// Switches the player ID to -1, then runs the server steps in order, each only from the
        /// previous step's callback: version check, login, day identifier, user entry lookup, and
        /// finally SubmitPlacementMatches(score). A null version response or a failed login shows
        /// the connection error text on the status dialog with an OK button. An invalid version
        /// shows the required version instead. The dialog is hidden only just before the score is
        /// submitted.
        /// </summary>
        private void CreateNewPlayerLoginAndSetPlacementMatch(int score)
        {
            MultiplayerManager.ChangePlayerId(-1);
            MultiplayerManager.ValidateClientVersion(response =>
            {
                if (response != null)
                {
                    if (response.Valid)
                    {
                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectingLoca);
                        MultiplayerManager.LoginPlayer(success =>
                        {
                            if (success)
                            {
                                MultiplayerManager.GetDayIdentifier(()=>
                                {
                                    MultiplayerManager.GetUserEntry(MultiplayerManager.PlayerId, (bool hasEntry) =>
                                    {
                                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.Hide();
                                        MultiplayerManager.SubmitPlacementMatches(score);
                                    });
                                });
                            }
                            else
                            {
                                MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectionErrorLoca);
                                MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton(true);
                            }
                        });
                    }
                    else
                    {
                        // Puts the version the server returned in place of the {REQUIRED_VERSION}
                        // placeholder in the localized text.
                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.InvalidVersionLoca, (t) => t.Replace("{REQUIRED_VERSION}", response.RequiredVersion));
                        MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton(true);
                    }
                }
                else
                {
                    MonoBehaviourSingleton<RequestStatusDialog>.Instance.UpdateLabel(Settings.ConnectionErrorLoca);
                    MonoBehaviourSingleton<RequestStatusDialog>.Instance.ShowOkButton(true);
                }
            });
        }

        #region Helper

        /// <summary>
        /// Rebuilds the cache from scratch: it clears the list, looks up the multiplayer trickset
        /// IDs, loads those tricksets and stores their four counts. Each trickset costs two
        /// recording lookups and two directory scans.
        /// </summary>
        private void RefreshTricksetRecordingInfoCache()
        {
            cachedTricksetRecordingInfos.Clear();
            List<string> trickSetIds = TricksetDatabase.GetAvailableTricksetIds<MultiplayerTrickset>();
            List<AbstractTrickset> tricksets = TricksetDatabase.GetTricksetsWithIds<AbstractTrickset>(trickSetIds);
            for (int i = 0, count = tricksets.Count; i < count; i++)
            {
                // Entries that are not MultiplayerTrickset become null here and are skipped by the
                // check below.
                MultiplayerTrickset trickset = tricksets[i] as MultiplayerTrickset;
                if (trickset)
                {

                    TricksetRecordingsInfo info = new TricksetRecordingsInfo()
                    {
                        trickset = trickset,
                        integratedRecordsLeft = GetRecordsForTrickset(trickset, true, Side.Left),
                        integratedRecordsRight = GetRecordsForTrickset(trickset, true, Side.Right),
                        recordedRecordsLeft = GetRecordsForTrickset(trickset, false, Side.Left),
                        recordedRecordsRight = GetRecordsForTrickset(trickset, false, Side.Right),
                    };

                    cachedTricksetRecordingInfos.Add(info);
                }
            }
        }

        #endregion
    }
}
