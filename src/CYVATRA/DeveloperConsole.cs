/*
 * Implements an in-game developer console drawn with Unity's immediate-mode GUI. OnAwake registers
 * one draw method per toolbar tab with the base console, and the base class calls the active tab's
 * method on each OnGUI pass. These tabs cover logs, player data, achievements, costumes, levels,
 * general tools and missions. Log entries reach the Log tab through HandleLogCallback, which
 * appends them to a list. Typed commands go to a static table of delegates keyed by their first
 * word, and the command history and its cursor are static, so the Log tab's arrow keys share them.
 * When enabled, a stats overlay keeps a rolling window of frame times and shows their average
 * along with memory figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using elbeRo.Serialization;
using elbeRo.Social.Achievements;
using elbeRo.UI;
using elbeRo.UI.Menu;
using CYVATRA.Ads;
using CYVATRA.Game;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.DressUp;
using CYVATRA.Game.DressUp.UI;
using CYVATRA.Game.Missions;
using CYVATRA.Game.Missions.Records;
using CYVATRA.Game.Missions.UI;
using CYVATRA.GameLogic;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Shop;
using UnityEngine;

namespace CYVATRA
{
    /// <summary>
    /// Places the component under a debug submenu of Unity's Add Component menu. The class passes
    /// itself as the type argument of the generic base console.
    /// </summary>
    [AddComponentMenu("Caravan/Debug/Developer Console")]
    public class DeveloperConsole : AbstractDeveloperConsole<DeveloperConsole>
    {
        #region Inner Types

        /// <summary>
        /// Holds one captured log entry. Because it is a struct, selectedLog keeps its own copy of
        /// the message, stack trace and type, and that copy does not depend on the list it was
        /// clicked in.
        /// </summary>
        private struct Log
        {
            public string message;
            public string stackTrace;
            public LogType type;
        }

        /// <summary>
        /// Receives the words that follow the command name. The returned string is written to the
        /// Unity log by ExecuteCommand. When several handlers share a name, invoking the combined
        /// delegate runs them all, but only the last handler's return value is kept.
        /// </summary>
        public delegate string CommandDelegate(params string[] args);

        #endregion

        #region Static Members

        /// <summary>
        /// Gives every LogType value a text color. DrawLogs indexes this map directly, so a type
        /// without an entry would throw KeyNotFoundException while the list is drawn.
        /// </summary>
        private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
        {
            {LogType.Assert, Color.white},
            {LogType.Error, Color.red},
            {LogType.Exception, Color.red},
            {LogType.Log, Color.white},
            {LogType.Warning, Color.yellow}
        };

        /// <summary>
        /// Static registry shared by every console instance, keyed by the exact command word. The
        /// dictionary's default comparer makes lookups case-sensitive, so "Help" and "help" are
        /// different commands.
        /// </summary>
        private static readonly Dictionary<string, CommandDelegate> consoleCommandDelegates =
            new Dictionary<string, CommandDelegate>();

        /// <summary>
        /// Command history. Each executed line is appended, including unknown commands and repeats,
        /// and nothing in this class removes entries.
        /// </summary>
        private static List<string> commandStack = new List<string>();
        /// <summary>
        /// Cursor into commandStack for the arrow keys. After an execution or an edit it is set to
        /// commandStack.Count, one past the newest entry, so the next Up arrow lands on the newest
        /// command.
        /// </summary>
        private static int commandIndex = 0;

        /// <summary>
        /// Records the line before looking it up, so unknown commands are still logged and can be
        /// recalled with the arrow keys. The first space-separated word selects the handler; for
        /// example "give coins 50" looks up "give" and passes ["coins", "50"].
        /// </summary>
        private static void ExecuteCommand(string command)
        {
            Debug.Log("Command: " + command);
            commandStack.Add(command);

            var commandDescription = command.Split(' ');
            if (commandDescription.Length > 0)
            {
                // Lines whose first word has no registered handler do nothing beyond the log line
                // and the history entry above.
                if (consoleCommandDelegates.ContainsKey(commandDescription[0]))
                {
                    // Regex.Split with a single-space pattern cuts at every space, so consecutive
                    // spaces yield empty arguments: "give coins  50" passes ["coins", "", "50"].
                    // Skip(1) drops the command name.
                    var args = Regex.Split(command, " ").Skip(1).ToArray();
                    // The handler's return value becomes a normal log entry, so it also shows up
                    // in the Log tab if logs are being captured.
                    Debug.Log(consoleCommandDelegates[commandDescription[0]](args));
                }
            }
        }

        /// <summary>
        /// Can be called before any console instance exists, because the registry is static.
        /// Registering a name a second time combines the delegates, so both handlers run in
        /// registration order instead of the new one replacing the old.
        /// </summary>
        public static void RegisterCommand(string command, CommandDelegate commandDelegate)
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

        #endregion

        #region Fields

        private Vector2 logScrollPosition = Vector2.zero;
        private Vector2 stackTraceScrollPosition = Vector2.zero;
        /// <summary>
        /// Index into the localizer's language list for the selection grid. It starts at 0 whatever
        /// the current language is, and the language is only changed once the user picks a
        /// different cell.
        /// </summary>
        private int languageIndex;
        private string command = string.Empty;
        private float pushNotificationInterval = 60;
        private List<Log> logs = new List<Log>();
        /// <summary>
        /// Null means no entry is selected, and the detail pane then shows an empty label.
        /// </summary>
        private Log? selectedLog = null;
        protected GUIStyle logListStyle;
        private bool showStats = false;
        private string levelName = string.Empty;
        private string worldName = string.Empty;
        /// <summary>
        /// Star count written by "Apply to Level" for every playable visible level of the selected
        /// world.
        /// </summary>
        private int levelStars = 3;
        /// <summary>
        /// Unlock flag written by "Apply to Level" together with levelStars.
        /// </summary>
        private bool unlockedLevel = true;
        /// <summary>
        /// Audience value carried by the FinishLevelEvent that the "Finish Level" button sends.
        /// </summary>
        private int audience = 100;
        private Vector2 achievementsScrollPosition;
        private Vector2 costumesScrollPosition;

        /// <summary>
        /// Scroll offset of the level details column. It is static, so all instances share it.
        /// </summary>
        private static Vector2 scrollPosition;

        #endregion

        #region Development

        /// <summary>
        /// Level picked in the middle column. It stays selected when another world is picked, so
        /// the details column can still show a level from the previous world.
        /// </summary>
        private CYVATRA.Level.AbstractLevel level;
        /// <summary>
        /// World picked in the left column. It is null until the user clicks a world, and the level
        /// list is hidden until then.
        /// </summary>
        private WorldCYVATRA world;
        /// <summary>
        /// Combo box used by WorldField. Being static, its SelectedIndex is shared across all
        /// instances.
        /// </summary>
        private static ComboBox worldComboBox = new ComboBox();

        /// <summary>
        /// Combo box used by LevelField, with the same sharing of its selection as worldComboBox.
        /// </summary>
        private static ComboBox levelComboBox = new ComboBox();
        private static Vector2 worldsScrollPos;
        private static Vector2 levelListScrollPos;
        private static bool showLevelDetails = false;
        #endregion

        #region Methods

        /// <summary>
        /// Each toolbar entry pairs a tab label with the method that draws that tab's contents.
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

            // Initialize GameSettings using static methods because the normal Awake routine is not called because the
            // GameSettings instance is not in the scene.
            RuntimeGameSettings.Initialize();
        }

        protected override void OnEnable()
        {
        }

        /// <summary>
        /// Detaches the log handler, so a disabled console stops adding entries to its log list.
        /// </summary>
        protected override void OnDisable()
        {
            LogCallback.OnLogCallback -= HandleLogCallback;
        }

        /// <summary>
        /// Stats are drawn after the base console, so the overlay appears on top of it. InitStyles
        /// runs on every pass, but it only builds logListStyle the first time.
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
        /// Builds logListStyle lazily, once. The null check keeps later GUI passes from allocating
        /// a new style and texture every frame.
        /// </summary>
        protected override void InitStyles()
        {
            base.InitStyles();

            if (logListStyle == null)
            {
                logListStyle = new GUIStyle();
                logListStyle.normal.textColor = Color.white;
                logListStyle.fontSize = Mathf.RoundToInt(logListStyle.fontSize * sizeFactor);
                // A hover background is assigned so that list entries visibly react to the
                // pointer. The same texture serves both the hover and onHover states.
                var t2 = new Texture2D(2, 2);
                logListStyle.hover.background = t2;
                logListStyle.onHover.background = t2;
                // One pixel of padding keeps log rows compact. Word wrap lets long messages span
                // several lines instead of being clipped.
                logListStyle.padding.left = logListStyle.padding.right = logListStyle.padding.top = logListStyle.padding.bottom = 1;
                logListStyle.wordWrap = true;
            }
        }

        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            // Returns the global time scale to normal speed when the application quits.
            Time.timeScale = 1;
        }

        #region Developer Console Menu Tabs

        #region Log
        /// <summary>
        /// Draws, from top to bottom: a clear button, the scrollable log list, a detail pane with a
        /// copy button, and the command line. Keyboard handling for the command line runs before
        /// the text field is drawn, so a command recalled with an arrow key is already in `command`
        /// when the field renders in the same pass.
        /// </summary>
        protected virtual void DrawLogs()
        {

            using (new GUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Clear Log", largeButton))
                {
                    // Clears the selection too, so the detail pane does not keep showing an entry
                    // that was removed from the list.
                    selectedLog = null;
                    logs.Clear();
                }

                GUILayout.FlexibleSpace();
            }

            logScrollPosition = GUILayout.BeginScrollView(logScrollPosition, "box");

            // Saves the content color, because each row below is tinted by its log type; the color
            // is restored after the loop so later controls are not tinted.
            var contentColor = GUI.contentColor;

            for (var i = 0; i < logs.Count; i++)
            {
                var log = logs[i];

                GUI.contentColor = logTypeColors[log.type];

                // With logListStyle the buttons look like plain text rows. Clicking one copies
                // that entry into selectedLog.
                if (GUILayout.Button(log.message, logListStyle))
                {
                    selectedLog = log;
                }
            }

            GUI.contentColor = contentColor;
            GUILayout.EndScrollView();

            using (new GUILayout.HorizontalScope())
            {
                // The detail pane is a quarter of the screen height; for example, 1080 pixels
                // gives a 270-pixel pane.
                stackTraceScrollPosition = GUILayout.BeginScrollView(
                    stackTraceScrollPosition, "box", GUILayout.Height(Screen.height * .25f));

                if (selectedLog != null)
                {
                    var contentColor2 = GUI.contentColor;
                    GUI.contentColor = logTypeColors[selectedLog.Value.type];
                    GUILayout.Label(selectedLog.Value.message + "\n\n" + selectedLog.Value.stackTrace, largeLabel, GUILayout.ExpandWidth(true));
                    GUI.contentColor = contentColor2;
                }
                else
                {
                    // An empty label keeps the scroll view laid out the same way when nothing is
                    // selected.
                    GUILayout.Label(string.Empty, largeLabel, GUILayout.ExpandWidth(false));
                }

                GUILayout.EndScrollView();

                // The button is always drawn, but the && short-circuit makes a click with no
                // selection do nothing.
                if (GUILayout.Button("Copy", largeButton, GUILayout.ExpandWidth(false)) && selectedLog != null)
                {
                    var systemCopyBufferInfo = typeof(GUIUtility).GetProperty(
                        "systemCopyBuffer", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                    // This writes the selected log's message and stack trace to the clipboard
                    // through a static property found by reflection.
                    systemCopyBufferInfo.SetValue(null, selectedLog.Value.message + "\n\n" + selectedLog.Value.stackTrace, null);
                }
            }

            // Keys are handled only while the control named "commandInput" has focus, so typing in
            // other fields never runs commands.
            if (Event.current.type == EventType.KeyDown && GUI.GetNameOfFocusedControl() == "commandInput")
            {
                // Event equality compares the modifiers as well as the key. A bare Return matches
                // here, while Return pressed with a modifier fails this comparison and reaches the
                // Return case of the switch below.
                if (Event.current == Event.KeyboardEvent("return"))
                {
                    if (!string.IsNullOrEmpty(command))
                    {
                        ExecuteCommand(command);
                        command = string.Empty;
                        // Moves the history cursor to one past the newest entry, so the next Up
                        // arrow recalls the command just run.
                        commandIndex = commandStack.Count;
                    }
                }

                else switch (Event.current.keyCode)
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
                            // Steps back through the history. With ["a","b","c"] and the cursor at
                            // 3, Up gives Clamp(2,0,2)=2, so "c" is shown, then "b", then "a", and
                            // it stays on "a". With an empty history the clamp gives 0, the Count
                            // check fails, and the text is left unchanged.
                            commandIndex = Mathf.Clamp(commandIndex - 1, 0, commandStack.Count - 1);
                            command = commandStack.Count > 0 && commandIndex >= 0 ? commandStack[commandIndex] : command;
                            break;

                        case KeyCode.DownArrow:
                            // Steps forward through the history, but the clamp stops at the newest
                            // entry. With three entries and the cursor at 2, Down gives
                            // Clamp(3,0,2)=2, so the line never returns to empty this way.
                            commandIndex = Mathf.Clamp(commandIndex + 1, 0, commandStack.Count - 1);
                            command = commandStack.Count > 0 && commandIndex >= 0 ? commandStack[commandIndex] : command;
                            break;
                    }
            }

            using (new GUILayout.HorizontalScope())
            {
                // The name must be set directly before the TextField, because it applies to the
                // next control drawn; both the focus checks above and the FocusControl call below
                // depend on it.
                GUI.SetNextControlName("commandInput");
                var newCommand = GUILayout.TextField(command, largeTextField, GUILayout.ExpandWidth(true));

                // Any edit resets the history cursor, so Up after typing starts again from the
                // newest command.
                if (command != newCommand)
                {
                    command = newCommand;
                    commandIndex = commandStack.Count;
                }

                // Whenever no control has focus, the command line takes it, so keystrokes go
                // straight to the input without a click first.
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
            // Leaves the content color white for whatever the console draws after this tab.
            GUI.contentColor = Color.white;

        }
        #endregion

        /// <summary>
        /// Draws the Player tab: a language picker, coin balance shortcuts, and buttons that wipe
        /// saved data.
        /// </summary>
        protected virtual void DrawPlayerPrefs()
        {
            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
                    // Shows the localizer's languages in a three-column grid. The returned index
                    // differs from languageIndex only in the pass where a cell was clicked.
                    var newLanguageIndex = GUILayout.SelectionGrid(languageIndex, AutoCreatedMonoBehaviourSingleton<Localizer>.Instance.Languages, 3, largeButton);

                    if (languageIndex != newLanguageIndex)
                    {
                        // The language is applied only when the selection changes, so the
                        // localizer is not set on every GUI pass.
                        languageIndex = newLanguageIndex;
                        AutoCreatedMonoBehaviourSingleton<Localizer>.Instance.CurrentLanguage = AutoCreatedMonoBehaviourSingleton<Localizer>.Instance.Languages[languageIndex];
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Add 1000000 Credits", largeButton))
                    {
                        LocalPlayer.AddCredits(1000000, MoneyType.Coin);
                    }

                    if (GUILayout.Button("Reset Credits", largeButton))
                    {
                        // Removes the whole current coin balance, which leaves it at zero.
                        LocalPlayer.RemoveCredits(LocalPlayer.GetCredits(MoneyType.Coin), MoneyType.Coin);
                    }

                    if (GUILayout.Button("Remove 1000000 Credits", largeButton))
                    {
                        // Clamps the amount to the balance, so the call never asks to remove more
                        // than is owned. A balance of 250,000 removes 250,000, and a balance of
                        // 3,000,000 removes 1,000,000.
                        LocalPlayer.RemoveCredits(Mathf.Clamp(1000000, 0,
                            LocalPlayer.GetCredits(MoneyType.Coin)), MoneyType.Coin);
                    }
                }

                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset Player Prefs", largeButton))
                    {
                        PlayerPrefs.DeleteAll();
                    }

                    if (GUILayout.Button("Reset Everything", largeButton))
                    {
                        // Wipes all local PlayerPrefs first, then writes explicit values for
                        // indexed keys. The loop bounds are fixed: 100 trick and tutorial flags,
                        // 1000 level unlock flags and 100 costume flags, so ids at or above those
                        // bounds are not reset.
                        PlayerPrefs.DeleteAll();

                        for (var i = 0; i < 100; i++)
                        {
                            PlayerPrefsManager.SetBool("IsNewTrick" + i, true);
                        }

                        for (var i = 0; i < 100; i++)
                        {
                            PlayerPrefsManager.SetInt("TutorialScreenAccepted" + i, 0);
                        }

                        for (var j = 0; j < 1000; j++)
                        {
                            // The merge lambda returns its first parameter. Going by the parameter
                            // names, the value being written wins over the cloud value when the
                            // two are combined.
                            CloudSave.SetBool("LevelUnlocked" + j, false, (target, cloud) => target);
                        }

                        for (var i = 0; i < 100; i++)
                        {
                            CloudSave.SetBool("HasCostume" + i, false, (target, cloud) => target);
                            CloudSave.SetBool("CostumeUnlocked" + i, false, (target, cloud) => target);

                            PlayerPrefsManager.SetInt("ShouldShowNewCostume" + i, 1);
                        }


                        // Sets costume 0 as the selected costume after the per-costume flags are
                        // cleared.
                        CloudSave.SetInt("SelectedCostume", 0, (target, cloud) => target);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the General tab: the stats toggle, a test video ad, the device id, push
        /// notifications, dress-up items and the promotion deal timer.
        /// </summary>
        protected virtual void DrawGeneralGUI()
        {
            if (GUILayout.Button("Toggle Stats", largeButton))
            {
                ShowStats(!showStats);
            }

            if (GUILayout.Button("Show Video Ad", largeButton))
            {
                // Requests a rewarded video at the general ad location and passes null as the
                // first argument.
                AdsManager.ShowRewardedVideo(null, CYVATRA.Ads.AdLocation.General);
            }

            if (GUILayout.Button("Print Unique Device Id", largeButton))
            {
                // Writes the device's unique identifier to the log, where it appears in the Log
                // tab and can be copied with the Copy button.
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

                if (GUILayout.Button("Unlock all Dress Up Items", largeButton))
                {
                    // Unlocks every dress-up item before the menu refresh below, so the rebuilt
                    // menu shows the unlocked state.
                    List<DressUpItem> items = DressUp.GetAllItems();
                    foreach (var item in items)
                        item.Unlock();

                    // Forces reconstruction of DressUpItems and demo models.
                    var dressUpMenu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("DressUpMenu") as DressUpMenu;
                    dressUpMenu.UpdateData();
                }

                if (GUILayout.Button("Reset Dress Up Items", largeButton))
                {
                    // Only items already owned are touched. Setting IsBought to false returns them
                    // to the not-bought state.
                    List<DressUpItem> items = DressUp.GetOwnedItems();
                    foreach (var item in items)
                        item.IsBought = false;

                    // Forces reconstruction of DressUpItems and demo models.
                    var dressUpMenu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("DressUpMenu") as DressUpMenu;
                    dressUpMenu.UpdateData();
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
        /// Draws the Mission tab. With an active quest it shows state, timing, progress controls
        /// and each goal; otherwise it offers only a button to start a new quest. The explicit bool
        /// conversion of CurrentQuest decides which branch runs.
        /// </summary>
        private void DrawMissionGUI()
        {
            using (new GUILayout.VerticalScope(GUI.skin.box))
            {
                var quest = QuestManager.CurrentQuest;
                if ((bool)quest)
                {
                    if (GUILayout.Button("Show Mission Dialog", largeButton))
                    {
                        MonoBehaviourSingleton<QuestDialog>.Instance.Show();
                    }

                    using (new GUILayout.HorizontalScope())
                    {
                        GUILayout.Label("Mission: " + quest.Settings.name);
                        var oldColor = GUI.color;
                        // Colors the state and time labels: green for success, yellow in progress,
                        // red for failed or no quest. Any other state keeps the previous color.
                        switch (quest.QuestState)
                        {
                            case QuestState.Successful:
                                GUI.color = Color.green;
                                break;
                            case QuestState.InProgress:
                                GUI.color = Color.yellow;
                                break;
                            case QuestState.Failed:
                            case QuestState.NoQuest:
                                GUI.color = Color.red;
                                break;
                        }
                        GUILayout.Label("Current State: " + quest.QuestState);
                        GUILayout.Label("Remaining time: " + quest.Controller.GetRemainingTimeString());
                        GUI.color = oldColor;
                    }

                    using (new GUILayout.HorizontalScope())
                    {
                        // The percentage is ProgressPercentage multiplied by 100, so a value of
                        // 0.3 with progress 3 of 10 reads "Progress: 3/10 (30%)".
                        GUILayout.Label(string.Format("Progress: {0}/{1} ({2}%)", quest.Progress, quest.TargetValue, quest.ProgressPercentage * 100));
                        if (GUILayout.Button("Increase Progress (+1)"))
                        {
                            // Reports one unit of progress to the quest manager. The dialog only
                            // animates the change when it is currently active and enabled.
                            QuestManager.ReportQuestProgress(QuestProgress.Create(1));
                            if (MonoBehaviourSingleton<QuestDialog>.Instance.isActiveAndEnabled)
                            {
                                MonoBehaviourSingleton<QuestDialog>.Instance.AnimateDebugProgress();
                            }
                        }

                        if (GUILayout.Button("Increase Progress (+5)"))
                        {
                            QuestManager.ReportQuestProgress(QuestProgress.Create(5));
                            if (MonoBehaviourSingleton<QuestDialog>.Instance.isActiveAndEnabled)
                            {
                                MonoBehaviourSingleton<QuestDialog>.Instance.AnimateDebugProgress();
                            }
                        }

                        if (GUILayout.Button("Reset"))
                        {
                            if (MonoBehaviourSingleton<QuestDialog>.Instance.isActiveAndEnabled)
                            {
                                MonoBehaviourSingleton<QuestDialog>.Instance.AnimateDebugProgress();
                            }
                        }

                        if (GUILayout.Button("Fail"))
                        {
                            if (MonoBehaviourSingleton<QuestDialog>.Instance.isActiveAndEnabled)
                            {
                                MonoBehaviourSingleton<QuestDialog>.Instance.UpdateData();
                            }
                        }
                    }
                    // The main goal is drawn first and then each sub-goal. All of them are judged
                    // against the same quest progress value.
                    SubGoalRecord mainGoal = quest.MainGoal;
                    DrawGoal(mainGoal, quest.Progress);

                    for (var i = 0; i < quest.QuestGoals.Count; i++)
                    {
                        var goal = quest.QuestGoals[i];
                        DrawGoal(goal, quest.Progress);
                    }

                    if (GUILayout.Button("Kill current Mission", largeButton))
                    {
                        // Ends the current quest. In the next GUI pass this tab shows the "Start
                        // new Mission" button instead.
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
        /// Draws one reward row. The tint encodes its status: red when the goal is not yet reached
        /// at this progress, yellow when reached but the prize has not been collected, and green
        /// when reached and collected.
        /// </summary>
        private void DrawGoal(SubGoalRecord goal, int progress)
        {
            var isCollected = goal.PrizeCollected;
            var isFinished = goal.GetIsFinished(progress);

            var oldColor = GUI.color;
            if (isFinished)
            {
                if (isCollected)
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
                // Column widths are tenths of the screen. At 1920 pixels a unit is 192, so the
                // five labels take 384, 384, 192, 384 and 384 pixels after the 20-pixel indent.
                var width = Screen.width / 10f;
                GUILayout.Label(string.Format("Reward at: {0}", goal.TargetValue), GUILayout.Width(2 * width));
                GUILayout.Label(string.Format("{0}", goal.Prize.RewardType), GUILayout.Width(2 * width));
                GUILayout.Label(string.Format("{0}x", goal.PrizeAmount), GUILayout.Width(width));
                GUILayout.Label(string.Format("{0}", goal.Prize.DisplayName), GUILayout.Width(2 * width));
                GUILayout.Label(string.Format("[collected: {0}]", goal.PrizeCollected), GUILayout.Width(2 * width));
            }

            // Restores the GUI color so the tint does not spill onto controls drawn after this
            // row.
            GUI.color = oldColor;
        }

        /// <summary>
        /// Draws the Level tab in three columns (worlds, the selected world's levels, and the
        /// selected level's details), followed by global unlock buttons and controls for the
        /// running level. Inside each foreach, the loop variable hides the field of the same name,
        /// so the field is reached as this.world or this.level there; outside the loops the plain
        /// name refers to the field.
        /// </summary>
        private void DrawLevelGUI()
        {
            // Integer division: a 1920-pixel screen gives 480-pixel columns, and a 1921-pixel
            // screen still gives 480.
            var width = Screen.width / 4;
            var originalBackgroundColor = GUI.backgroundColor;
            var originalContentColor = GUI.contentColor;

            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
                    // World overview.
                    worldsScrollPos = GUILayout.BeginScrollView(worldsScrollPos, GUILayout.Width(width));
                    {
                        foreach (var world in MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.Worlds)
                        {
                            // Worlds that are not playable are hidden from the list.
                            if (world.IsPlayable == false)
                                continue;

                            // Red marks a locked world and green an unlocked one. The selected
                            // world also gets yellow text.
                            GUI.backgroundColor = !world.IsUnlocked
                                ? Color.red
                                : Color.green;

                            GUI.contentColor = world == this.world
                                ? Color.yellow
                                : originalContentColor;

                            if (GUILayout.Button(world.name, largeButton))
                            {
                                this.world = world;
                            }

                            // Colors are restored after each button so one world's tint does not
                            // carry over to the next button.
                            GUI.contentColor = originalContentColor;
                            GUI.backgroundColor = originalBackgroundColor;
                        }
                    }
                    GUILayout.EndScrollView();

                    // Level list
                    if (world)
                    {
                        using (new GUILayout.VerticalScope(GUILayout.Width(width)))
                        {
                            if (GUILayout.Button("Unlock World", largeButton))
                            {
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.UnlockWorld(world);
                            }

                            if (GUILayout.Button("Unlock World Pending", largeButton))
                            {
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.PendUnlockWorld(world);
                            }

                            GUITools.DrawSeparator();

                            // Levels are listed only for unlocked worlds. A level picked earlier
                            // stays selected even when its world is locked again.
                            if (world.IsUnlocked)
                            {
                                levelListScrollPos = GUILayout.BeginScrollView(levelListScrollPos);
                                {
                                    foreach (CYVATRA.Level.AbstractLevel level in world.Level)
                                    {
                                        if (level.IsPlayable == false)
                                            continue;

                                        // Color level button according to IsUnlocked state of the Level.
                                        GUI.backgroundColor = !level.IsUnlocked
                                            ? Color.red
                                            : Color.green;

                                        GUI.contentColor = level == this.level
                                            ? Color.yellow
                                            : originalContentColor;

                                        if (GUILayout.Button(level.name, largeButton))
                                        {
                                            this.level = level;
                                        }

                                        GUI.contentColor = originalContentColor;
                                        GUI.backgroundColor = originalBackgroundColor;
                                    }
                                }
                                GUILayout.EndScrollView();
                            }
                        }
                    }

                    GUITools.DrawSeparator(true);

                    // Level Details
                    using (new GUILayout.VerticalScope())
                    {
                        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

                        // Uses the selected-level field. The details column stays empty until a
                        // level is clicked.
                        if (level)
                        {
                            if (GUILayout.Button("Start Level", largeButton))
                            {
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.StartLevel(level);
                            }

                            if (GUILayout.Button("Unlock Level", largeButton))
                            {
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.UnlockLevel(level);
                            }

                            if (GUILayout.Button("Lock Level", largeButton))
                            {
                                level.IsUnlocked = false;
                                // Sets the flag locally and then sends a pooled lock event
                                // carrying this level, so other listeners can react to the lock.
                                Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<LockLevelEvent<CYVATRA.Level.AbstractLevel>>(e => e.Level = level));
                            }

                            if (GUILayout.Button("Unlock Level Pending", largeButton))
                            {
                                MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.PendUnlockLevel(level);
                            }

                            // Stars exist only on LevelCYVATRA. For other level types the button does
                            // nothing.
                            if (GUILayout.Button("Reset Level Stars", largeButton) && level is CYVATRA.Level.LevelCYVATRA)
                            {
                                ((CYVATRA.Level.LevelCYVATRA)level).WonStars = 0;
                            }

                            // These two inputs are applied only when "Apply to Level" is pressed,
                            // not as they are edited.
                            levelStars = GUITools.IntField("Level Stars", levelStars, largeLabel, largeTextField);
                            unlockedLevel = GUILayout.Toggle(unlockedLevel, "Unlocked", largeToggle);

                            // Despite the label, this writes to every playable level in the
                            // selected world's visible list, not only the selected one. It stores
                            // the stars and the unlock flag under keys built from each level's Id,
                            // for example "LevelStars" followed by the Id.
                            if (GUILayout.Button("Apply to Level", largeButton))
                            {
                                foreach (var lvl in world.VisibleLevel)
                                {
                                    if (!lvl.IsPlayable)
                                        continue;

                                    CloudSave.SetInt("LevelStars" + lvl.Id, levelStars, (target, cloud) => target);
                                    CloudSave.SetBool("LevelUnlocked" + lvl.Id, unlockedLevel, (target, cloud) => target);
                                }
                            }

                            showLevelDetails = GUILayout.Toggle(showLevelDetails, "Show Details", largeToggle);

                            if (showLevelDetails)
                            {
                                // Shows an editable view of the selected level's properties while
                                // the toggle is on.
                                GUITools.DrawProperties(level, largeLabel, largeTextField, largeToggle);
                            }
                        }

                        GUILayout.EndScrollView();
                    }

                }

                GUITools.DrawSeparator();

                if (GUILayout.Button("Unlock All Worlds & Levels", largeButton))
                {
                    // Unlocks all worlds first and then all levels.
                    MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.UnlockAllWorlds();
                    MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.UnlockAllLevel();
                }

                GUILayout.FlexibleSpace();

                // The finish controls appear only while the level manager exists and reports a
                // running level.
                if ((bool)MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance && (bool)MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance.GetCurrentRunningLevel())
                {
                    using (new GUILayout.HorizontalScope())
                    {
                        audience = GUITools.IntField("Audience:", audience, largeLabel, largeTextField);

                        if (GUILayout.Button("Finish Level", largeButton))
                        {
                            // Sends a pooled finish event carrying the audience value entered in
                            // the field.
                            Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<FinishLevelEvent>(e =>
                            {
                                e.Audience = audience;
                            }));
                        }

                        // The button is always drawn, but the objectives are completed only when a
                        // FreeShow instance exists.
                        if (GUILayout.Button("Finish Current Trickset", largeButton) && (bool)MonoBehaviourSingleton<FreeShow>.Instance)
                        {
                            MonoBehaviourSingleton<FreeShow>.Instance.CurrentObjectives.SetCompleted();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a combo box of level names sorted by Id and returns the name picked. Levels with
        /// Ids 3, 1 and 2 named "c", "a" and "b" list as ["a","b","c"]. It returns null when the
        /// array is null or empty.
        /// </summary>
        private string LevelField(string name, CYVATRA.Level.AbstractLevel[] level, params GUILayoutOption[] options)
        {
            if (level != null)
            {
                var originalLevelNames = level.OrderBy(l => l.Id).Select(l => l.name);
                var levelNames = originalLevelNames.ToArray();
                return levelNames.Length > 0 ? levelNames[levelComboBox.List(levelNames[levelComboBox.SelectedIndex], levelNames, listStyle)] : null;
            }

            return null;
        }

        /// <summary>
        /// Same as LevelField, but for worlds, using worldComboBox: names are sorted by Id, the
        /// picked name is returned, and null is returned for a null or empty array.
        /// </summary>
        private string WorldField(string name, WorldCYVATRA[] worlds, params GUILayoutOption[] options)
        {
            if (worlds != null)
            {
                var originalWorldNames = worlds.OrderBy(w => w.Id).Select(w => w.name);
                var worldNames = originalWorldNames.ToArray();
                return worldNames.Length > 0 ? worldNames[worldComboBox.List(worldNames[worldComboBox.SelectedIndex], worldNames, listStyle)] : null;
            }

            return null;
        }

        /// <summary>
        /// Lists every achievement with buttons that report it at 100 to unlock it or at 0 to lock
        /// it. The third argument is true in both calls.
        /// </summary>
        protected virtual void DrawAchievementsGUI()
        {
            this.achievementsScrollPosition = GUILayout.BeginScrollView(this.achievementsScrollPosition);
            IAchievement[] achievements = MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.Achievements;
            var numAchievements = achievements.Length;
            for (int i = 0; i < numAchievements; i++)
            {
                var achievement = achievements[i];
                using (new GUILayout.HorizontalScope(GUI.skin.box))
                {
                    GUILayout.Label(achievement.AchievementsId.ToString(), largeLabel);
                    GUILayout.FlexibleSpace();

                    if (GUILayout.Button("Unlock", largeButton))
                    {
                        MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.ReportAchievement(
                            achievement.AchievementsId, 100, true);
                    }
                    if (GUILayout.Button("Lock", largeButton))
                    {
                        MonoBehaviourSingleton<CYVATRAAchievementsManager>.Instance.ReportAchievement(
                            achievement.AchievementsId, 0, true);
                    }

                }
            }
            GUILayout.EndScrollView();
        }

        private void DrawCostumesGUI()
        {
            // The costume list is fetched again from game settings under "CostumeShop" on every
            // GUI pass, so changes to that list show up immediately.
            List<CostumeItem> costumes = new List<CostumeItem>();
            GameSettings.TryGetList("CostumeShop", out costumes);

            using (new GUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Buy All", largeButton))
                {
                    foreach (var costume in costumes)
                    {
                        // The cast to object checks the plain reference. The list below instead
                        // uses the type's own bool conversion.
                        if ((object)costume != null)
                        {
                            MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costume.CostumeId);
                        }
                    }

                    // Push notifications for costumes are processed once, after the whole batch
                    // has been bought.
                    MonoBehaviourSingleton<RewardManager>.Instance.ProcessCostumePushNotifications();
                }

                if (GUILayout.Button("Sell All", largeButton))
                {
                    foreach (var costume in costumes)
                    {
                        if ((object)costume != null)
                        {
                            MonoBehaviourSingleton<CostumeManager>.Instance.SellCostume(costume.CostumeId);
                        }
                    }

                    // As with Buy All, notifications are processed once after all the sales.
                    MonoBehaviourSingleton<RewardManager>.Instance.ProcessCostumePushNotifications();
                }
            }

            this.costumesScrollPosition = GUILayout.BeginScrollView(this.costumesScrollPosition);
            var numCostumes = costumes.Count;
            for (int i = 0; i < numCostumes; i++)
            {
                var costume = costumes[i];
                // Entries that fail the bool conversion get no row.
                if ((bool)costume)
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
                                    MonoBehaviourSingleton<CostumeManager>.Instance.SelectCostume(costume.CostumeId);
                                }

                                if (GUILayout.Button("Activate", largeButton))
                                {
                                    MonoBehaviourSingleton<CostumeManager>.Instance.ActivateCostume(costume.CostumeId);
                                }

                                if (GUILayout.Button("Deactivate", largeButton))
                                {
                                    MonoBehaviourSingleton<CostumeManager>.Instance.DeactivateCostume(costume.CostumeId);
                                }

                                if (GUILayout.Button("Buy Costume", largeButton))
                                {
                                    MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costume.CostumeId);
                                }

                                if (GUILayout.Button("Sell Costume", largeButton))
                                {
                                    MonoBehaviourSingleton<CostumeManager>.Instance.SellCostume(costume.CostumeId);
                                }
                            }

                            using (new GUILayout.HorizontalScope())
                            {
                                if(GUILayout.Button("+AirTime", largeButton))
                                {
                                    // Attempts one upgrade step for this costume through the local
                                    // player.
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

        #endregion

        /// <summary>
        /// Appends every log message it receives to the list shown in the Log tab. Only the Clear
        /// Log button empties the list.
        /// </summary>
        private void HandleLogCallback(string message, string stackTrace, LogType type)
        {
            logs.Add(new Log { message = message, stackTrace = stackTrace, type = type });
        }

        #region Stats

        /// <summary>
        /// Enables or disables the stats overlay depending on the given value.
        /// </summary>
        /// <param name="show">if <c>true</c> the stats overlay is enabled, otherwise disabled.</param>
        public void ShowStats(bool show)
        {
            // The flag is read in OnGUI, which draws the overlay on every pass while it is set.
            showStats = show;
        }

        /// <summary>
        /// The number of samples per measurement value. Used for average FPS computation.
        /// </summary>
        private const int numSamples = 60;

        /// <summary>
        /// Holds the last deltaTime values. Used for average FPS computation.
        /// </summary>
        private float[] deltaTimes = new float[numSamples];
        /// <summary>
        /// Write position in the deltaTimes ring buffer. It stays between 0 and numSamples - 1
        /// because it wraps after each write.
        /// </summary>
        private int index;
        /// <summary>
        /// Reused on every pass to build the memory text, so no new builder is allocated per frame.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(400);

        /// <summary>
        /// Draws some stats non-default statistics.
        /// Mono Heap Size
        /// Total Allocated Memory
        /// Reserved Memory
        /// Unused Reserved Memory
        /// </summary>
        private void DrawStats()
        {
            // Compute average fps and ms.
            deltaTimes[index++] = Time.unscaledDeltaTime;
            // Wraps the write position: after slot 59 is written the next write goes to slot 0, so
            // the buffer always holds the last 60 frames.
            index %= numSamples;
            float numerator = 0;
            int i;
            for (i = 0; i < numSamples; i++)
            {
                numerator += deltaTimes[i];
            }

            // The sum is divided by all 60 slots, including ones not yet written. After a single
            // 16 ms frame the average is about 0.27 ms, which reads as about 3750 FPS. After 60
            // frames at 16.67 ms it settles at 60 FPS.
            numerator /= numSamples;

            // A 300 by 120 window at the top-right corner, 10 pixels from the right edge and 19
            // pixels from the top.
            GUILayout.BeginArea(new Rect(Screen.width - 300 - 10, 19, 300, 120), "Statistics", GUI.skin.window);
            GUILayout.Label("Graphics:", smallLabel);
            // The Max guard avoids dividing by zero when every sample is zero, and it caps the
            // shown rate at 100,000 FPS.
            string text = $"{1f / Mathf.Max(numerator, 0.00001f):F1} FPS ({numerator * 1000:F1}ms)";
            // This rectangle is relative to the area opened above, which puts the FPS text to the
            // right of the "Graphics:" label.
            GUI.Label(new Rect(170, 19, 120, 20), text, smallLabel);
            stringBuilder.Clear();
            // Converts bytes to mebibytes by dividing by 1,048,576; for example, 52,428,800 bytes
            // shows as 50.00 MB.
            stringBuilder.Append($"  Mono Heap Size: {(float)UnityEngine.Profiling.Profiler.GetMonoHeapSize() / (1024f * 1024f):F2} MB\n");
            stringBuilder.Append($"  Total Allocated Memory: {(float)UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() / (1024f * 1024f):F2} MB\n");
            stringBuilder.Append($"  Reserved Memory: {(float)UnityEngine.Profiling.Profiler.GetTotalReservedMemory() / (1024f * 1024f):F2} MB\n");
            stringBuilder.Append($"  Unused Reserved Memory: {(float)UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemory() / (1024f * 1024f):F2} MB\n");
            GUILayout.Label(stringBuilder.ToString(), smallLabel);
            GUILayout.EndArea();
        }

        #endregion

        #endregion
    }
}
