/*
 * Adds an in-game developer console whose toolbar tabs draw immediate-mode GUI panels for logs,
 * player prefs, achievements, costumes, levels, general tools, missions and multiplayer. OnAwake
 * pairs each tab label with its draw method in the base console, and OnGUI adds an optional
 * statistics window on top of the base GUI. While the component is enabled, log messages arrive
 * through HandleLogCallback and are kept in a list that the Log tab renders, colours and lets the
 * user select. Text typed in the command line goes through ExecuteCommand, which looks up the
 * first word in a static table filled by RegisterCommand and passes the remaining words to the
 * handlers. Most other tabs read and write game state directly through static managers,
 * PlayerPrefs and CloudSave keys at the moment a button is pressed.
 */
using System;
using CYVATRA.DebugConsole.RuntimeGameSettings;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.DressUp;
using CYVATRA.Game.DressUp.UI;
using CYVATRA.Game.Missions;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Game.Missions.UI;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Shop;
using CYVATRA.World;
using UnityEngine;
using System.Reflection;
using elbeRo.Debugging;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.Pooling;
using elbeRo.UI.Window;
using System.Collections.Generic;
using System.Linq;
using CYVATRA.Show;
using CYVATRA.Multiplayer;
using System.Text;
using System.Text.RegularExpressions;
using elbeRo.EventSystems;
using elbeRo.Singleton;
using elbeRo.Debugging.Logging;
using elbeRo.Platform;
using elbeRo.Platform.Social.Achievements;
using CYVATRA.Events.Level;
using elbeRo.Serialization;
using CYVATRA.Ads;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using UnityEngine.Profiling;
using GUIUtility = elbeRo.Debugging.GUIUtility;

namespace CYVATRA.DebugConsole
{
    /// <summary>
    /// Holds per-tab UI state in instance fields that persist between GUI passes. The static fields
    /// (command table, command history, combo boxes and some scroll positions) belong to the type
    /// rather than to one component, so they outlive any single instance.
    /// </summary>
    [AddComponentMenu("Caravan/Debug/Developer Console")]
    public class DeveloperConsole : AbstractDeveloperConsole<DeveloperConsole>
    {
        /// <summary>
        /// A command handler receives the words typed after the command name and returns a string
        /// that ExecuteCommand writes to the log. When several handlers share one name, invoking
        /// the combined delegate returns only the last handler's result.
        /// </summary>
        public delegate string CommandDelegate(params string[] args);

        /// <summary>
        /// Maps a command name, meaning the first space-separated word typed, to its handler chain.
        /// Lookups use the default string comparer, so matching is case-sensitive.
        /// </summary>
        private static Dictionary<string, CommandDelegate> consoleCommandDelegates = new Dictionary<string, CommandDelegate>();

        /// <summary>
        /// Index into Localizer.Languages for the language grid. It starts at 0 and is changed only
        /// by clicks, so the grid highlights the first language until one is picked, whatever the
        /// current language is.
        /// </summary>
        private int languageIndex;

        /// <summary>
        /// One captured log entry, in the form delivered by the log callback.
        /// </summary>
        private struct Log
        {
            public string message;
            public string stackTrace;
            public LogType type;
        }

        /// <summary>
        /// Scroll offsets for the log list and the detail pane, kept between GUI passes so the view
        /// does not jump back to the top.
        /// </summary>
        private Vector2 logScrollPosition = Vector2.zero;
        private Vector2 stackTraceScrollPosition = Vector2.zero;

        /// <summary>
        /// Current text of the command input field; it is cleared after a command is executed.
        /// </summary>
        private string command = string.Empty;
        /// <summary>
        /// Copy of the log row the user clicked, shown in the detail pane. It is nullable so that
        /// no selection can be told apart, and Clear Log resets it to null.
        /// </summary>
        private Log? selectedLog = null;

        /// <summary>
        /// Grows by one entry per log message while the component is enabled, and is emptied only
        /// by the Clear Log button.
        /// </summary>
        private List<Log> logs = new List<Log>();

        /// <summary>
        /// History of every executed command in execution order, including names that match no
        /// handler.
        /// </summary>
        private static List<string> commandStack = new List<string>();
        /// <summary>
        /// Browsing position in commandStack for the arrow keys. After a command runs or the text
        /// is edited it is set to Count, one past the newest entry, so the next Up arrow lands on
        /// the most recent command.
        /// </summary>
        private static int commandIndex = 0;

        /// <summary>
        /// Created lazily in InitStyles and used for every row of the log list.
        /// </summary>
        protected GUIStyle logListStyle;

        /// <summary>
        /// Set through ShowStats; OnGUI draws the stats window only while it is true.
        /// </summary>
        private bool showStats = false;

        /// <summary>
        /// Text colour per log type for the list and the detail pane. It covers all five LogType
        /// values; the lookups use the indexer, which would throw for a type with no entry.
        /// </summary>
        private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>()
        {
            {LogType.Log, Color.white},
            {LogType.Error, Color.red},
            {LogType.Exception, Color.red},
            {LogType.Assert, Color.white},
            {LogType.Warning, Color.yellow}
        };

        /// <summary>
        /// Both are reloaded from the MultiplayerUsername pref each time Show runs.
        /// </summary>
        private string newUserName = string.Empty;
        private string currentUserName = string.Empty;
        /// <summary>
        /// A value of -2 marks the ID as not loaded yet. DrawMultiplayerGUI copies
        /// MultiplayerManager.PlayerId whenever the field holds -2 or less, and that includes a
        /// value typed in by the user.
        /// </summary>
        private int playerId = -2;

        /// <summary>
        /// Scroll offset of the right-hand level pane in the Level tab; it is static and shared by
        /// all instances.
        /// </summary>
        private static Vector2 scrollPosition;

        private float pushNotificationInterval = 60.0f;

        /// <summary>
        /// World and level chosen in the Level tab. Both stay null until a button is pressed, and
        /// the level pane draws its controls only while level is set.
        /// </summary>
        private AbstractLevelData level = null;
        private AbstractWorld world = null;

        private string levelName = string.Empty;
        private string worldName = string.Empty;

        /// <summary>
        /// Values that Apply to Level writes to cloud save: 3 stars and unlocked by default.
        /// </summary>
        private int levelStars = 3;
        private bool unlockedLevel = true;

        /// <summary>
        /// Satisfaction value given to the audience when Finish Level is pressed.
        /// </summary>
        private int audience = 100;

        /// <summary>
        /// Combo boxes used by LevelField and WorldField. They are static, so their selected index
        /// survives when the component is recreated.
        /// </summary>
        private static ComboBox worldComboBox = new ComboBox();
        private static ComboBox levelComboBox = new ComboBox();

        private static Vector2 worldsScrollPos;
        private static Vector2 levelListScrollPos;

        /// <summary>
        /// Toggles the property dump of the selected level; it is static, so the choice is kept
        /// across instances.
        /// </summary>
        private static bool showLevelDetails = false;

        /// <summary>
        /// Reused for each stats frame to build the memory text, and cleared before every use so
        /// that no per-frame builder is allocated.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(400);

        /// <summary>
        /// Adds a handler under a command name. When the name is already registered, += combines
        /// the delegates, so all of them run in registration order on execution and only the last
        /// one's return value reaches the log.
        /// </summary>
        public static void RegisterCommand(String command, CommandDelegate commandDelegate)
        {
            if (consoleCommandDelegates.ContainsKey(command))
            {
                consoleCommandDelegates[command] += commandDelegate;
            }
            else
            {
                consoleCommandDelegates[command] = commandDelegate;
            }
        }

        /// <summary>
        /// Logs the raw text and adds it to the history before any check, so unknown commands still
        /// show up when browsing with the Up arrow. The command name is the text before the first
        /// space, and the arguments are every piece after it. For example, "give coins 50" looks up
        /// "give" and passes {"coins", "50"}; a double space produces an empty-string argument,
        /// because neither split removes empty pieces.
        /// </summary>
        private static void ExecuteCommand(string command)
        {
            Debug.Log("Command: " + command);
            commandStack.Add(command);

            string[] splittedCommand = command.Split(' ');

            if (splittedCommand.Length <= 0)
            {
                return;
            }

            // An unknown command name stops here silently; only the "Command:" log line above
            // records the attempt.
            if (!consoleCommandDelegates.ContainsKey(splittedCommand[0]))
            {
                return;
            }

            // Splitting on a single-space pattern gives the same pieces as the Split above, and
            // Skip(1) drops the command name. The handler's returned string is logged, so it also
            // appears in this console's own list.
            string[] arguments = Regex.Split(command, " ").Skip(1).ToArray();
            Debug.Log(consoleCommandDelegates[splittedCommand[0]].Invoke(arguments));
        }

        /// <summary>
        /// Registers the toolbar tabs in display order, each label paired with the method that
        /// draws that tab. After the base set-up it initializes the runtime game settings once.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            AddToolbarEntry("Log", DrawLogs);
            AddToolbarEntry("Player", DrawPlayerPrefs);
            AddToolbarEntry("Achievements", DrawAchievementsGUI);
            AddToolbarEntry("Costumes", DrawCostumesGUI);
            AddToolbarEntry("Level", DrawLevelGUI);
            AddToolbarEntry("General", DrawGeneralGUI);
            AddToolbarEntry("Mission", DrawMissionGUI);
            AddToolbarEntry("Multiplayer", DrawMultiplayerGUI);

            RuntimeGameSettings.RuntimeGameSettings.Initialize();
        }

        protected override void OnEnable()
        {
            // Subscribes only while the component is enabled, so messages logged while it is
            // disabled never reach the list. OnDisable removes the same handler, which keeps a
            // re-enable from adding it twice.
            LogCallback.OnLogCallback += HandleLogCallback;
        }

        protected override void OnDisable()
        {
            LogCallback.OnLogCallback -= HandleLogCallback;
        }

        /// <summary>
        /// Draws the base console GUI and builds the styles, then overlays the statistics window
        /// when it is switched on. DrawStats also records the frame time, so frame samples are
        /// collected only while the window is visible.
        /// </summary>
        protected override void OnGUI()
        {
            base.OnGUI();
            InitStyles();

            if (showStats)
            {
                DrawStats();
            }
        }

        /// <summary>
        /// Each time the console is shown or hidden, the username fields are reloaded from
        /// PlayerPrefs, and any edit not yet saved is discarded.
        /// </summary>
        protected override void Show(bool enable)
        {
            base.Show(enable);
            currentUserName = PlayerPrefsManager.GetString("MultiplayerUsername", string.Empty);
            newUserName = currentUserName;
        }

        /// <summary>
        /// Builds logListStyle only once, with white text, wrapping, one pixel of padding and a
        /// font size scaled by the base class's sizeFactor. The small texture used for hover and
        /// onHover gives rows a background when the pointer is over them.
        /// </summary>
        protected override void InitStyles()
        {
            base.InitStyles();

            if (logListStyle == null)
            {
                logListStyle = new GUIStyle();
                logListStyle.normal.textColor = Color.white;
                logListStyle.fontSize = Mathf.RoundToInt(logListStyle.fontSize * sizeFactor);
                logListStyle.onHover.background = new Texture2D(2, 2);
                logListStyle.hover.background = logListStyle.onHover.background;
                logListStyle.padding.left = logListStyle.padding.right = logListStyle.padding.top = logListStyle.padding.bottom = 1;
                logListStyle.wordWrap = true;
            }
        }

        /// <summary>
        /// After the base quit handling, puts Time.timeScale back to normal speed.
        /// </summary>
        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Draws the Log tab: a Clear Log button, the coloured and clickable list of captured
        /// messages, a detail pane with the selected message and stack trace beside a Copy button,
        /// and the command line. Key handling runs before the text field is drawn, so Return and
        /// the arrow keys are handled while the field named commandInput has focus.
        /// </summary>
        private void DrawLogs()
        {
            using (new GUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Clear Log", largeButton))
                {
                    selectedLog = null;
                    logs.Clear();
                }

                GUILayout.FlexibleSpace();
            }

            logScrollPosition = GUILayout.BeginScrollView(logScrollPosition, "box");

            // The colour is saved so that the per-row colours do not carry over into the controls
            // drawn after the list.
            Color previousColor = GUI.contentColor;

            for (int i = 0; i < logs.Count; ++i)
            {
                Log log = logs[i];
                GUI.contentColor = logTypeColors[log.type];

                if (GUILayout.Button(log.message, logListStyle))
                {
                    selectedLog = log;
                }
            }

            GUI.contentColor = previousColor;
            GUILayout.EndScrollView();

            using (new GUILayout.HorizontalScope())
            {
                // The detail pane is a quarter of the screen height tall and scrolls when a long
                // stack trace needs more room.
                stackTraceScrollPosition = GUILayout.BeginScrollView(stackTraceScrollPosition, "box", GUILayout.Height(Screen.height * 0.25f));

                if (selectedLog != null)
                {
                    Color previousColor2 = GUI.contentColor;
                    GUI.contentColor = logTypeColors[selectedLog.Value.type];
                    GUILayout.Label(selectedLog.Value.message + "\n\n" + selectedLog.Value.stackTrace, largeLabel, GUILayout.ExpandWidth(true));
                    GUI.contentColor = previousColor2;
                }
                else
                {
                    GUILayout.Label(string.Empty, largeLabel, GUILayout.ExpandWidth(false));
                }

                GUILayout.EndScrollView();

                if (GUILayout.Button("Copy", largeButton, GUILayout.ExpandWidth(false)))
                {
                    if (selectedLog != null)
                    {
                        // Copy writes the clipboard by reflection, through a non-public static
                        // property named systemCopyBuffer on the GUIUtility alias declared among
                        // the usings. The clipboard text is the message, a blank line, then the
                        // stack trace.
                        Type type = typeof(GUIUtility);
                        PropertyInfo propertyInfo = type.GetProperty("systemCopyBuffer", BindingFlags.NonPublic | BindingFlags.Static);
                        propertyInfo.SetValue(null, selectedLog.Value.message + "\n\n" + selectedLog.Value.stackTrace, null);
                    }
                }
            }

            // Keys are acted on only while the command field has focus. Return is matched both as
            // a keyboard event and by its keyCode, and both paths run the command, clear the field
            // and move commandIndex past the end of the history.
            if (Event.current.type == EventType.KeyDown && GUI.GetNameOfFocusedControl() == "commandInput")
            {
                if (Event.current == Event.KeyboardEvent("return"))
                {
                    if (!string.IsNullOrEmpty(command))
                    {
                        ExecuteCommand(command);
                        command = string.Empty;

                        commandIndex = commandStack.Count;
                    }
                }
                else
                {
                    switch (Event.current.keyCode)
                    {
                        case KeyCode.Return:
                            if (!string.IsNullOrEmpty(command))
                            {
                                ExecuteCommand(command);
                                command = string.Empty;

                                commandIndex = commandStack.Count;
                            }
                            break;
                        case KeyCode.UpArrow:
                            // The Up arrow steps back through the history and stops at the oldest
                            // entry. With 3 stored commands and commandIndex at 3 after a run, Up
                            // gives index 2, the newest, and further presses stop at 0. With an
                            // empty history the Count guard leaves the text as it was.
                            commandIndex = Mathf.Clamp(commandIndex - 1, 0, commandStack.Count - 1);
                            command = commandStack.Count > 0 && commandIndex >= 0 ? commandStack[commandIndex] : command;
                            break;
                        case KeyCode.DownArrow:
                            // The Down arrow moves toward newer entries and stops at the newest,
                            // because Clamp caps the index at Count - 1, so it never comes back to
                            // an empty line.
                            commandIndex = Mathf.Clamp(commandIndex + 1, 0, commandStack.Count - 1);
                            command = commandStack.Count > 0 && commandIndex >= 0 ? commandStack[commandIndex] : command;
                            break;
                    }
                }
            }

            using (new GUILayout.HorizontalScope())
            {
                // Naming the next control is what lets the key handling above and the focus check
                // below find the input field.
                GUI.SetNextControlName("commandInput");
                string newCommand = GUILayout.TextField(command, largeTextField, GUILayout.ExpandWidth(true));
                // Any edit resets browsing, so the next Up arrow starts again from the newest
                // command.
                if (command != newCommand)
                {
                    command = newCommand;
                    commandIndex = commandStack.Count;
                }

                // When no named control has focus, focus goes to the command field, so typing
                // lands in the command line without a click.
                if (GUI.GetNameOfFocusedControl() == string.Empty)
                {
                    GUI.FocusControl("commandInput");
                }

                if (GUILayout.Button("OK", largeButton, GUILayout.ExpandWidth(false)))
                {
                    if (!string.IsNullOrEmpty(command))
                    {
                        ExecuteCommand(command);
                        command = string.Empty;
                        commandIndex = commandStack.Count;
                    }
                }
            }

            GUI.contentColor = Color.white;
        }

        /// <summary>
        /// Draws the Player tab: a language selector, credit cheats, and two buttons that reset
        /// saved data.
        /// </summary>
        private void DrawPlayerPrefs()
        {
            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
                    // Language buttons laid out in three columns. Picking one sets
                    // Localizer.CurrentLanguage straight away, but only when the selection
                    // actually changes.
                    int newIndex = GUILayout.SelectionGrid(languageIndex, Localizer.Languages, 3, largeButton);

                    if (languageIndex != newIndex)
                    {
                        languageIndex = newIndex;

                        Localizer.CurrentLanguage = Localizer.Languages[languageIndex];
                    }

                }
                
                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Add 1000000 Credits", largeButton))
                    {
                        LocalPlayer.AddCredits(1000000);
                    }
                    
                    if (GUILayout.Button("Reset Credits", largeButton))
                    {
                        // Removes exactly the current coin balance, which leaves it at zero.
                        LocalPlayer.RemoveCredits(LocalPlayer.GetCredits(MoneyType.Coin));
                    }

                    if (GUILayout.Button("Remove 1000000 Credits", largeButton))
                    {
                        // Clamp limits the amount removed to the current coin balance. A balance
                        // of 250000 has 250000 removed and ends at zero, while a balance of
                        // 3000000 ends at 2000000.
                        LocalPlayer.RemoveCredits(Mathf.Clamp(1000000, 0, LocalPlayer.GetCredits(MoneyType.Coin)));
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset Player Prefs", largeButton))
                    {
                        // Clears all PlayerPrefs only; unlike Reset Everything, it writes no
                        // default values back.
                        PlayerPrefs.DeleteAll();
                    }

                    // After wiping PlayerPrefs, writes fresh values for fixed index ranges: 100
                    // trick flags and 100 tutorial flags, 1000 level-unlock flags, and for 100
                    // costumes the ownership and unlock flags plus a new-costume marker. Last, it
                    // selects costume 0.
                    if (GUILayout.Button("Reset Everything", largeButton))
                    {
                        //clear data
                        PlayerPrefs.DeleteAll();


                        for (int i = 0; i < 100; i++)
                        {
                            PlayerPrefsManager.SetBool("IsNewTrick" + i, true);
                        }

                        //so every trickset can show the tutorialscreen
                        for (int i = 0; i < 100; i++)
                        {
                            PlayerPrefsManager.SetInt("TutorialScreenAccepted" + i, 0);
                        }

                        for (int i = 0; i < 1000; i++)
                        {
                            // Each CloudSave write in this file passes a merge lambda that returns
                            // its first argument, named target.
                            CloudSave.SetBool("LevelUnlocked" + (i), false, (target, cloud) => target);
                        }

                        for (int i = 0; i < 100; i++)
                        {
                            CloudSave.SetBool("HasCostume" + (i), false, (target, cloud) => target);
                            CloudSave.SetBool("CostumeUnlocked" + (i), false, (target, cloud) => target);
                            PlayerPrefsManager.SetInt("ShouldShowNewCostume" + (i), 1);
                        }

                        CloudSave.SetInt("SelectedCostume", 0, (target, cloud) => target);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the Multiplayer tab as rows, each made of a fixed-width label and a set of
        /// buttons. The option now in effect is drawn with a green background and yellow text, and
        /// both colours are restored after every button so the tint does not spread.
        /// </summary>
        private void DrawMultiplayerGUI()
        {
            // Book keeping variables
            Color oldBackgroundColor = GUI.backgroundColor;
            Color oldContentColor = GUI.contentColor;
            // Layout widths: 24 pixels come off the screen width, a third of the rest goes to each
            // row label, and the buttons share what remains. On a 1024-pixel screen, fullWidth is
            // 1000 and labelWidth is 333, so each of the two ghost buttons is (1000 - 333) / 2 =
            // 333 pixels wide.
            int fullWidth = Screen.width - 24;
            int labelWidth = fullWidth / 3;

            using (new GUILayout.VerticalScope())
            {
                if (GUILayout.Button("Clear Local Ghost Data", largeButton))
                {
                    MultiplayerUtilities.ClearSavedGhostData();
                }
                using (new GUILayout.HorizontalScope())
                {
                    Side currentSide = MultiplayerUtilities.CurrentPlayerSide;
                    // One button per Side enum value, in declaration order; clicking one sets it
                    // as the current player side.
                    Side[] allSides = (Side[])Enum.GetValues(typeof(Side));
                    int sideButtonWidth = (fullWidth - labelWidth) / allSides.Length;
                    GUILayout.Label("Current Player Side: ", largeLabel, GUILayout.Width(labelWidth));
                    for (int i = 0; i < allSides.Length; i++)
                    {
                        GUI.backgroundColor = allSides[i] == currentSide ? Color.green : oldBackgroundColor;
                        GUI.contentColor = allSides[i] == currentSide ? Color.yellow : oldContentColor;
                        if (GUILayout.Button(allSides[i].ToString(), largeButton, GUILayout.Width(sideButtonWidth)))
                        {
                            MultiplayerUtilities.CurrentPlayerSide = allSides[i];
                        }
                        GUI.contentColor = oldContentColor;
                        GUI.backgroundColor = oldBackgroundColor;
                    }
                }
                using (new GUILayout.HorizontalScope())
                {
                    int currentLevel = MultiplayerUtilities.CurrentMultiplayerLevelIndex;
                    List<MultiplayerLevelData> allLevels = MultiplayerUtilities.MultiplayerWorld.LevelDataList;
                    // Integer division by the number of levels, so the multiplayer world's
                    // LevelDataList must not be empty for this row to draw.
                    int buttonWidth = (fullWidth - labelWidth) / allLevels.Count;
                    GUILayout.Label("Multiplayer Level: ", largeLabel, GUILayout.Width(labelWidth));
                    for (int i = 0; i < allLevels.Count; i++)
                    {
                        GUI.backgroundColor = i == currentLevel ? Color.green : oldBackgroundColor;
                        GUI.contentColor = i == currentLevel ? Color.yellow : oldContentColor;
                        // The buttons are labelled from 1, while the CurrentMultiplayerLevel pref
                        // stores the 0-based index.
                        if (GUILayout.Button((i + 1).ToString(), largeButton, GUILayout.Width(buttonWidth)))
                        {
                            PlayerPrefsManager.SetInt("CurrentMultiplayerLevel", i);
                        }
                        GUI.contentColor = oldContentColor;
                        GUI.backgroundColor = oldBackgroundColor;
                    }
                }
                using (new GUILayout.HorizontalScope())
                {
                    bool currentGhostEnabled = MultiplayerUtilities.GhostEnabled;
                    // Two fixed options, true first and then false, drawn the same way as the enum
                    // rows.
                    List<bool> allGhostEnables = new List<bool>() { true, false };
                    int buttonWidth = (fullWidth - labelWidth) / allGhostEnables.Count;
                    GUILayout.Label("Ghost enabled: ", largeLabel, GUILayout.Width(labelWidth));
                    for (int i = 0; i < allGhostEnables.Count; i++)
                    {
                        GUI.backgroundColor = allGhostEnables[i] == currentGhostEnabled ? Color.green : oldBackgroundColor;
                        GUI.contentColor = allGhostEnables[i] == currentGhostEnabled ? Color.yellow : oldContentColor;
                        if (GUILayout.Button(allGhostEnables[i].ToString(), largeButton, GUILayout.Width(buttonWidth)))
                        {
                            MultiplayerUtilities.GhostEnabled = allGhostEnables[i];
                        }
                        GUI.contentColor = oldContentColor;
                        GUI.backgroundColor = oldBackgroundColor;
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    int buttonWidth = (fullWidth - labelWidth) / 4;
                    PlayerModel localPlayer = MultiplayerManager.LocalPlayer;
                    GUILayout.Label("User: " + (localPlayer == null ? "<Player>" : localPlayer.Name),
                        largeLabel, GUILayout.Width(labelWidth));

                    GUI.enabled = true;

                    // The ID is loaded from the manager only while it holds the sentinel. After
                    // that the typed value is kept, and it reaches the manager only when Apply new
                    // ID is pressed.
                    if (playerId <= -2)
                    {
                        playerId = MultiplayerManager.PlayerId;
                    }

                    playerId = GUIUtility.IntField("Player ID: ", playerId, largeLabel, largeTextField);

                    if (GUILayout.Button("Apply new ID", largeButton))
                    {
                        MultiplayerManager.ChangePlayerId(playerId);
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Placement Bronze", largeButton))
                    {
                        MultiplayerManager.SubmitPlacementMatches(0);
                    }

                    if (GUILayout.Button("Placement Silver", largeButton))
                    {
                        MultiplayerManager.SubmitPlacementMatches(8000);
                    }

                    if (GUILayout.Button("Placement Gold", largeButton))
                    {
                        MultiplayerManager.SubmitPlacementMatches(16000);
                    }
                }

            }
        }

        /// <summary>
        /// Draws the General tab with one-off debug actions: the stats toggle, a rewarded video,
        /// logging the device ID, cancelling push notifications, unlocking or resetting dress-up
        /// items, and resetting the promotion deal timer.
        /// </summary>
        private void DrawGeneralGUI()
        {
            if (GUILayout.Button("Toggle Stats", largeButton))
            {
                ShowStats(!showStats);
            }

            if (GUILayout.Button("Show Video Ad", largeButton))
            {
                // Passes null, so nothing in this console reacts to how the video ends.
                AdsManager.ShowRewardedVideo(null);
            }

            if (GUILayout.Button("Print Unique Device Id", largeButton))
            {
                Debug.Log("Unique Device Id: " + SystemInfo.deviceUniqueIdentifier);
            }

            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Cancel All Push Notifications", largeButton))
                    {
                        PushNotificationManager.CancelAllNotifications();
                    }
                }

                // Unlocks every dress-up item, then refreshes the dress-up menu only when it is
                // the menu currently open, so the open list shows the new state without being
                // reopened.
                if (GUILayout.Button("Unlock all Dress Up Items", largeButton))
                {
                    var items = DressUp.GetAllItems();
                    for (var i = 0; i < items.Count; i++)
                    {
                        items[i].Unlock();
                    }

                    if (MenuManager.Instance.CurrentMenu is DressUpMenu)
                    {
                        (MenuManager.Instance.GetMenu("DressUpMenu") as DressUpMenu).UpdateData();
                    }
                }

                // Locks only the items currently owned. It then looks up the dress-up menu by name
                // and refreshes it, whether or not that menu is open.
                if (GUILayout.Button("Reset Dress Up Items", largeButton))
                {
                    var items = DressUp.GetOwnedItems();
                    for (var i = 0; i < items.Count; i++)
                    {
                        items[i].IsUnlocked = false;
                    }

                    (MenuManager.Instance.GetMenu("DressUpMenu") as DressUpMenu).UpdateData();
                }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset Promotion Deal Timer", largeButton))
                    {
                        LocalPlayer.ResetPromotionDealTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the Mission tab for the current quest: its name, a state coloured by outcome, the
        /// remaining time, progress with buttons that report extra progress, and one row per goal
        /// drawn by DrawGoal. When there is no current quest, only a button that starts one is
        /// shown.
        /// </summary>
        private void DrawMissionGUI()
        {

            using (new GUILayout.VerticalScope(GUI.skin.box))
            {
                QuestRecord currentQuest = QuestManager.CurrentQuest;

                // The quest record is tested by converting it to bool; when the test fails, only
                // Start new Mission is offered.
                if (currentQuest)
                {
                    //If a quest is still going, show it!
                    if (GUILayout.Button("Show Mission Dialog", largeButton))
                    {
                        QuestDialog.Instance.Show();
                    }

                    using (new GUILayout.HorizontalScope())
                    {
                        GUILayout.Label("Mission: " + currentQuest.Settings.name, largeLabel);
                        Color col = GUI.color;
                        // Green for success, yellow while in progress, red for failed or no quest;
                        // any other state keeps the previous colour. The colour is restored once
                        // the row is drawn.
                        switch (currentQuest.QuestState)
                        {
                            case QuestState.Successful:
                                GUI.color = Color.green;
                                break;
                            case QuestState.InProgress:
                                GUI.color = Color.yellow;
                                break;
                            case QuestState.NoQuest:
                            case QuestState.Failed:
                                GUI.color = Color.red;
                                break;
                        }
                        GUILayout.Label("Current State: " + currentQuest.QuestState, largeLabel);
                        GUILayout.Label("Remaining time: " + currentQuest.Controller.GetRemainingTimeString(), largeLabel);
                        GUI.color = col;
                    }

                    using (new GUILayout.HorizontalScope())
                    {
                        // ProgressPercentage is shown multiplied by 100, as a fraction turned into
                        // a percentage; for example, 3 of 12 reads "3/12 (25%)".
                        GUILayout.Label(string.Format("Progress: {0}/{1} ({2}%)", currentQuest.Progress, currentQuest.TargetValue, currentQuest.ProgressPercentage * 100.0f), largeLabel);
                        if (GUILayout.Button("Increase Progress (+1)", largeButton))
                        {
                            // Reports progress through the quest manager, then plays the dialog's
                            // debug progress animation, but only if the dialog is active and
                            // enabled.
                            QuestManager.ReportQuestProgress(QuestProgress.Create(1));
                            if (QuestDialog.Instance.isActiveAndEnabled)
                            {
                                QuestDialog.Instance.AnimateDebugProgress();
                            }
                        }
                        if (GUILayout.Button("Increase Progress (+5)", largeButton))
                        {
                            QuestManager.ReportQuestProgress(QuestProgress.Create(5));
                            if (QuestDialog.Instance.isActiveAndEnabled)
                            {
                                QuestDialog.Instance.AnimateDebugProgress();
                            }
                        }
                        if (GUILayout.Button("Reset", largeButton))
                        {
                            if (QuestDialog.Instance.isActiveAndEnabled)
                            {
                                QuestDialog.Instance.AnimateDebugProgress();
                            }
                        }
                        if (GUILayout.Button("Fail", largeButton))
                        {
                            if (QuestDialog.Instance.isActiveAndEnabled)
                            {
                                QuestDialog.Instance.UpdateData();
                            }
                        }
                    }


                    // The main goal is drawn first and then each listed goal, all measured against
                    // the same overall quest progress.
                    SubGoalRecord mainGoal = currentQuest.MainGoal;
                    DrawGoal(mainGoal, currentQuest.Progress);

                    for (int i = 0; i < currentQuest.QuestGoals.Count; i++)
                    {
                        SubGoalRecord goal = currentQuest.QuestGoals[i];
                        DrawGoal(goal, currentQuest.Progress);
                    }

                    if (GUILayout.Button("Kill current Mission", largeButton))
                    {
                        QuestManager.FinishCurrentQuest();
                    }
                }
                else
                {
                    if (GUILayout.Button("Start new Mission", largeButton))
                    {
                        QuestManager.StartNewQuest();
                    }
                }

            }

        }

        /// <summary>
        /// Draws one goal row tinted by its status: red while it is unfinished at the given
        /// progress, yellow when it is finished but the prize has not been collected, and green
        /// when it is finished and collected. Column widths are multiples of a tenth of the screen
        /// width. On a 1000-pixel screen n is 100, so the amount column is 100 pixels wide and the
        /// other four are 200 each.
        /// </summary>
        private void DrawGoal(SubGoalRecord goal, int progress)
        {
            bool prizeCollected = goal.PrizeCollected;
            bool isFinished = goal.GetIsFinished(progress);


            Color prevColor = GUI.color;
            if (isFinished)
            {
                if (prizeCollected)
                {
                    GUI.color = Color.green;
                }
                else
                {
                    GUI.color = Color.yellow;
                }
            }
            else
            {
                GUI.color = Color.red;
            }



            using (new GUILayout.HorizontalScope(GUI.skin.box))
            {
                GUILayout.Space(20);
                float n = Screen.width / 10.0f;
                GUILayout.Label(string.Format("Reward at: {0}", goal.TargetValue), largeLabel, GUILayout.Width(n * 2));
                GUILayout.Label(string.Format("{0}", goal.Prize.RewardType), largeLabel, GUILayout.Width(n*2));
                GUILayout.Label(string.Format("{0}x", goal.PrizeAmount), largeLabel, GUILayout.Width(n));
                GUILayout.Label(string.Format("{0}", goal.Prize.DisplayName), largeLabel, GUILayout.Width(n * 2));
                GUILayout.Label(string.Format("[collected: {0}]", goal.PrizeCollected), largeLabel, GUILayout.Width(n * 2));
            }


            GUI.color = prevColor;
        }


        /// <summary>
        /// Draws the Level tab. On the left is a world list, which shows lock controls and the
        /// world's playable levels once a world is picked. On the right is a pane for the selected
        /// level with lock, star and unlock controls and an optional property dump. Below them are
        /// the global unlock button and, while a level is running, buttons that end it. Red marks
        /// locked entries, green unlocked ones, and the selected entry has yellow text.
        /// </summary>
        private void DrawLevelGUI()
        {
            // The world column and the level list under it use a quarter of the screen width.
            int width = Screen.width/4;
            Color oldBackgroundColor = GUI.backgroundColor;
            Color oldContentColor = GUI.contentColor;

            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {

                    worldsScrollPos = GUILayout.BeginScrollView(worldsScrollPos, GUILayout.Width(width));

                        var wList = WorldManager.OrderedWorlds;

                        for (int i = 0; i < wList.Count; i++)
                        {
                            GUI.backgroundColor = !wList[i].IsUnlocked ? Color.red : Color.green;
                            GUI.contentColor = wList[i] == world ? Color.yellow : oldContentColor;
                            if (GUILayout.Button(wList[i].name, largeButton))
                            {
                                world = wList[i];
                            }
                            GUI.contentColor = oldContentColor;
                            GUI.backgroundColor = oldBackgroundColor;
                        }
                        GUILayout.EndScrollView();

                        if (world)
                        {
                            using (new GUILayout.VerticalScope(GUILayout.Width(width)))
                            {
                                if (GUILayout.Button("Unlock World", largeButton))
                                {
                                    // Unlocking goes through WorldManager, while Lock World and
                                    // World Pending Unlock set flags on the world directly.
                                    WorldManager.UnlockWorld(world);
                                }

                                if (GUILayout.Button("Lock World", largeButton))
                                {
                                    world.IsUnlocked = false;
                                }

                                if (GUILayout.Button("World Pending Unlock", largeButton))
                                {
                                    world.IsPendingUnlock = true;
                                }
                                GUIUtility.DrawSeparator();

                                // Levels are listed only for unlocked worlds of type LevelWorld,
                                // and only for entries that are PlayableLevelData.
                                if (world.IsUnlocked && world is LevelWorld)
                                {
                                    levelListScrollPos = GUILayout.BeginScrollView(levelListScrollPos);
                                    List<AbstractLevelData> levels = (world as LevelWorld).LevelDataList;
                                    for (int i = 0; i < levels.Count; i++)
                                    {
                                        if (!(levels[i] is PlayableLevelData))
                                        {
                                            continue;
                                        }

                                        GUI.backgroundColor = !levels[i].IsUnlocked ? Color.red : Color.green;
                                        GUI.contentColor = levels[i] == level ? Color.yellow : oldContentColor;
                                        if (GUILayout.Button((levels[i]).name, largeButton))
                                        {
                                            level = levels[i];
                                        }
                                        GUI.contentColor = oldContentColor;
                                        GUI.backgroundColor = oldBackgroundColor;
                                    }
                                    GUILayout.EndScrollView();
                                }
                            }
                        }


                    GUIUtility.DrawSeparator(true);

                    using (new GUILayout.VerticalScope())
                    {
                        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
                        // The pane depends only on level, which is not cleared when another world
                        // is picked, so a level from the previous world stays selected.
                        if (level)
                        {


                                if (GUILayout.Button("Unlock Level", largeButton))
                                {
                                    LevelManager.UnlockLevel(level);
                                }

                                // Locking sets the flag and then sends a pooled LockLevelEvent
                                // carrying the level, while unlocking and pending unlock go
                                // through LevelManager.
                                if (GUILayout.Button("Lock Level", largeButton))
                                {
                                    level.IsUnlocked = false;
                                    EventSystem.Instance.SendEvent(ObjectPoolManager.CreateObject<LockLevelEvent<AbstractLevelData>>((e) => { e.Level = level; }));
                                }

                                if (GUILayout.Button("Unlock Level Pending", largeButton))
                                {
                                    LevelManager.PendUnlockLevel(level);
                                }


                                // The button is drawn for every level, but stars are reset only
                                // for RegularLevelData. Because && short-circuits, the type test
                                // runs only after a click.
                                if (GUILayout.Button("Reset Level Stars", largeButton) && level is RegularLevelData)
                                {
                                    (level as RegularLevelData).WonStars = 0;
                                }


                            // The star field is drawn even when no level is selected, since the
                            // level check above has already closed.
                            levelStars = GUIUtility.IntField("Level Stars", levelStars, largeLabel, largeTextField);

                            unlockedLevel = GUILayout.Toggle(unlockedLevel, "Unlocked",largeToggle);

                            if (GUILayout.Button("Apply to Level", largeButton))
                            {
                                // Writes straight to cloud save keys built from the level ID, for
                                // example LevelStars7 and LevelUnlocked7 for ID 7. Whatever
                                // integer is typed is stored as it is.
                                CloudSave.SetInt("LevelStars" + (level.LevelId), levelStars, (target, cloud) => target);
                                CloudSave.SetBool("LevelUnlocked" + (level.LevelId), unlockedLevel, (target, cloud) => target);
                            }


                            showLevelDetails = GUILayout.Toggle(showLevelDetails, "Show Details", largeToggle);
                            if (showLevelDetails)
                            {
                                // Draws editable fields for the selected level's properties
                                // through the debug GUI utility, using the console's large styles.
                                GUIUtility.DrawProperties(level, largeLabel, largeTextField, largeToggle);
                            }
                        }
                        GUILayout.EndScrollView();
                    }
                }
                GUIUtility.DrawSeparator();

                // Unlocks all worlds first and then all levels.
                if (GUILayout.Button("Unlock All Worlds & Levels", largeButton))
                {
                    WorldManager.UnlockAllWorlds();
                    LevelManager.UnlockAllLevel();
                }

                GUILayout.FlexibleSpace();
                // The finish controls appear only while a level controller exists. Finish Level
                // gives the audience the typed satisfaction value before finishing the current
                // show.
                if (LevelManager.CurrentLevelController)
                {
                    using (new GUILayout.HorizontalScope())
                    {
                        audience = GUIUtility.IntField("Audience:", audience, largeLabel, largeTextField);
                        if (GUILayout.Button("Finish Level", largeButton))
                        {
                            Audience.Instance.Satisfaction = audience;
                            ShowRuntimeManager.CurrentShowRuntime.FinishShow();
                        }

                        // Marks the current trickset's objectives as completed. The null check
                        // runs only after a click, and it skips tricksets that have no objective
                        // collection.
                        if (GUILayout.Button("Finish Current Trickset", largeButton) && LevelManager.CurrentLevelController.CurrentTricksetRuntime.ObjectiveCollection != null)
                        {
                            LevelManager.CurrentLevelController.CurrentTricksetRuntime.ObjectiveCollection.IsCompleted = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the levels by LevelId and draws levelComboBox with the currently selected name as
        /// its caption. It returns the name at the index the combo box returns, or null when the
        /// array is null or empty.
        /// </summary>
        private string LevelField(string name, AbstractLevelData[] level, params GUILayoutOption[] options)
        {
            if (level != null)
            {
                var levelNames = level.OrderBy(l => l.LevelId).Select(l => l.name).ToArray();
                return levelNames.Length > 0 ? levelNames[levelComboBox.List(levelNames[levelComboBox.SelectedIndex], levelNames, listStyle)] : null;
            }

            return null;
        }

        /// <summary>
        /// Works the same way as LevelField, but sorts worlds by WorldId and uses worldComboBox.
        /// </summary>
        private string WorldField(string name, AbstractWorld[] worlds, params GUILayoutOption[] options)
        {
            if (worlds != null)
            {
                var worldNames = worlds.OrderBy(w => w.WorldId).Select(w => w.name).ToArray();
                return worldNames.Length > 0 ? worldNames[worldComboBox.List(worldNames[worldComboBox.SelectedIndex], worldNames, listStyle)] : null;
            }

            return null;
        }

        Vector2 achievementsScrollPosition;

        /// <summary>
        /// Lists every achievement ID with Unlock and Lock buttons, which report 100 and 0 percent
        /// progress to the achievements manager.
        /// </summary>
        private void DrawAchievementsGUI()
        {

            achievementsScrollPosition = GUILayout.BeginScrollView(achievementsScrollPosition);
            IAchievement[] achievements = CYVATRAAchievementsManager.Instance.Achievements;
            for (int i = 0, min = achievements.Length; i < min; i++)
            {
                IAchievement achievement = achievements[i];
                using (new GUILayout.HorizontalScope(GUI.skin.box))
                {
                    GUILayout.Label(achievement.AchievementsId.ToString(), largeLabel);

                    GUILayout.FlexibleSpace();

                    if (GUILayout.Button("Unlock", largeButton))
                    {
                        CYVATRAAchievementsManager.Instance.ReportAchievement(achievement.AchievementsId, 100.0f);
                    }

                    if (GUILayout.Button("Lock", largeButton))
                    {
                        CYVATRAAchievementsManager.Instance.ReportAchievement(achievement.AchievementsId, 0.0f);
                    }
                }
            }
            GUILayout.EndScrollView();

        }

        Vector2 costumesScrollPosition;

        /// <summary>
        /// Reads the CostumeShop list from game settings on every GUI pass and shows each costume
        /// with buttons to set it, buy it and upgrade it. Buy All marks every listed costume as
        /// unlocked, then processes costume push notifications once.
        /// </summary>
        private void DrawCostumesGUI()
        {

            List<CostumeItem> costumeItems = new List<CostumeItem>();
            GameSettings.TryGetList<CostumeItem>("CostumeShop", out costumeItems);

            using (new GUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Buy All", largeButton))
                {
                    foreach (CostumeItem costume in costumeItems)
                    {
                        costume.IsUnlocked = true;
                    }
                    RewardManager.Instance.ProcessCostumePushNotifications();
                }
            }


            costumesScrollPosition = GUILayout.BeginScrollView(costumesScrollPosition);
            for (int i = 0, min = costumeItems.Count; i < min; i++)
            {
                CostumeItem costume = costumeItems[i];
                // Entries that convert to false are skipped, so they get no row.
                if (costume)
                {
                    using (new GUILayout.HorizontalScope(GUI.skin.box))
                    {
                        GUILayout.Label(costume.name, largeLabel);

                        GUILayout.FlexibleSpace();
                        using (new GUILayout.VerticalScope())
                        {
                            using (new GUILayout.HorizontalScope())
                            {
                                if (GUILayout.Button("Set Costume", largeButton))
                                {
                                    CostumeManager.SetCostume(costume);
                                }
                                if (GUILayout.Button("Buy Costume", largeButton))
                                {
                                    costume.IsUnlocked = true;
                                }
                            }
                            using (new GUILayout.HorizontalScope())
                            {
                                if (GUILayout.Button("+AirTime", largeButton))
                                {
                                    LocalPlayer.TryUpgradeAirTime(costume);
                                }
                                if (GUILayout.Button("+Speed", largeButton))
                                {
                                    LocalPlayer.TryUpgradeSpeed(costume);
                                }
                            }
                        }
                    }
                }
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Called for each log message while the component is enabled. It stores the message, stack
        /// trace and type in arrival order.
        /// </summary>
        void HandleLogCallback(string message, string stackTrace, LogType type)
        {
            logs.Add(new Log()
            {
                message = message,
                stackTrace = stackTrace,
                type = type
            });
        }

        /// <summary>
        /// A ring buffer of the last 60 unscaled frame times, where index is the next slot to
        /// overwrite.
        /// </summary>
        int index = 0;
        const int numSamples = 60;
        private float[] deltaTimes = new float[numSamples];

        /// <summary>
        /// Public switch for the statistics window; the Toggle Stats button calls it with the
        /// opposite of the current state.
        /// </summary>
        public void ShowStats(bool show)
        {
            showStats = show;
        }

        /// <summary>
        /// Stores this frame's unscaled delta in the ring buffer, then averages all 60 slots. The
        /// slots start at zero, so during the first 60 frames the average is low and the FPS reads
        /// high. For example, after 30 frames of 0.02 s the mean is 0.01 s and 100 FPS is shown.
        /// </summary>
        private void DrawStats()
        {
            deltaTimes[index++] = Time.unscaledDeltaTime;
            // Wraps the write position back to 0 after slot 59.
            index %= numSamples;

            float rank = 0f;
            for(int i = 0; i < numSamples; i++)
            {
                rank += deltaTimes[i];
            }
            rank /= numSamples;

            // A 300 by 120 pixel window anchored 10 pixels from the right edge of the screen.
            GUILayout.BeginArea(new Rect(Screen.width - 300f - 10f, 19f, 300f, 120f), "Statistics", GUI.skin.window);
            GUILayout.Label("Graphics:", smallLabel);
            // Max keeps the division away from zero while every sample is still zero, so the FPS
            // text stays finite.
            string graphicsLabel = string.Format("{0:F1} FPS ({1:F1}ms)", 1f / Mathf.Max(rank,0.00001f), rank * 1000f);
            // The FPS text is placed with a fixed rectangle inside the area, beside the Graphics
            // heading, rather than by the layout.
            GUI.Label(new Rect(170, 19, 120, 20), graphicsLabel, smallLabel);

            stringBuilder.Clear();
            // The profiler reports bytes, and dividing by 1048576 (1024 * 1024) turns them into
            // megabytes shown with two decimals.
            stringBuilder.Append(string.Format("  Mono Heap Size: {0:F2} MB\n", Profiler.GetMonoHeapSize() / 1048576.0f));
            stringBuilder.Append(string.Format("  Total Allocated Memory: {0:F2} MB\n", Profiler.GetTotalAllocatedMemory() / 1048576.0f));
            stringBuilder.Append(string.Format("  Reserved Memory: {0:F2} MB\n", Profiler.GetTotalReservedMemory() / 1048576.0f));
            stringBuilder.Append(string.Format("  Unused Reserved Memory: {0:F2} MB\n", Profiler.GetTotalUnusedReservedMemory() / 1048576.0f));

            GUILayout.Label(stringBuilder.ToString(), smallLabel);

            GUILayout.EndArea();
        }
    }
}
