using System;
using System.Collections.Generic;
using System.Linq;
using elbeRo.Debugging.Console;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.DebugConsole
{
    /// <summary>
    /// Base of the IMGUI developer console: a hidden window with a toolbar of tabs that subclasses
    /// fill with AddToolbarEntry, and the styles the tabs draw with. It lives across scene loads.
    /// </summary>
    public abstract class AbstractDeveloperConsole<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
    {
        /// <summary>
        /// Styles are sized for a 480 pixel high screen and scaled by sizeFactor for the real one.
        /// </summary>
        private const float ReferenceHeight = 480f;

        public const string OpenButtonLabel = "Console";

        protected float sizeFactor = 1.0f;

        protected GUIStyle largeButton;
        protected GUIStyle largeLabel;
        protected GUIStyle largeTextField;
        protected GUIStyle largeToggle;
        protected GUIStyle smallLabel;
        protected GUIStyle listStyle;

        private readonly List<string> toolbarNames = new List<string>();
        private readonly List<Action> toolbarEntries = new List<Action>();
        private int selectedEntry;

        protected bool IsVisible { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();

            if (instance == this)
            {
                DontDestroyOnLoad(cachedGameObject);
            }
            else
            {
                Destroy(cachedGameObject);
            }
        }

        /// <summary>
        /// The modular panels (elbeRo.Debugging.Console) of the game add their tabs after the
        /// console's own; a panel named like one of those draws below it in that tab.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            foreach (Type type in GetType().Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IConsole).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).OrderBy(t => t.FullName))
            {
                IConsole panel = (IConsole)Activator.CreateInstance(type);
                int index = toolbarNames.IndexOf(panel.Name);
                if (index < 0)
                {
                    AddToolbarEntry(panel.Name, panel.OnGUI);
                }
                else
                {
                    Action drawOwn = toolbarEntries[index];
                    toolbarEntries[index] = () =>
                    {
                        drawOwn();
                        panel.OnGUI();
                    };
                }
            }
        }

        protected void AddToolbarEntry(string name, Action drawEntry)
        {
            toolbarNames.Add(name);
            toolbarEntries.Add(drawEntry);
        }

        protected virtual void Show(bool enable)
        {
            IsVisible = enable;
        }

        protected virtual void OnGUI()
        {
            if (toolbarEntries.Count == 0)
            {
                return;
            }

            // Hidden, the console leaves only a small button in the screen's corner that opens it.
            if (!IsVisible)
            {
                if (GUI.Button(new Rect(0f, 0f, 80f, 40f), OpenButtonLabel))
                {
                    Show(true);
                }
                return;
            }

            InitStyles();

            GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, GUI.skin.box);
            using (new GUILayout.HorizontalScope())
            {
                selectedEntry = GUILayout.Toolbar(selectedEntry, toolbarNames.ToArray(), largeButton);

                if (GUILayout.Button("Close", largeButton, GUILayout.ExpandWidth(false)))
                {
                    Show(false);
                }
            }
            toolbarEntries[Mathf.Clamp(selectedEntry, 0, toolbarEntries.Count - 1)]();
            GUILayout.EndArea();
        }

        protected virtual void InitStyles()
        {
            if (largeButton != null)
            {
                return;
            }

            sizeFactor = Mathf.Max(1.0f, Screen.height / ReferenceHeight);

            largeButton = Scaled(GUI.skin.button);
            largeLabel = Scaled(GUI.skin.label);
            largeTextField = Scaled(GUI.skin.textField);
            largeToggle = Scaled(GUI.skin.toggle);
            smallLabel = new GUIStyle(GUI.skin.label);
            listStyle = Scaled(GUI.skin.button);
        }

        private GUIStyle Scaled(GUIStyle style)
        {
            GUIStyle scaled = new GUIStyle(style);
            scaled.fontSize = Mathf.RoundToInt(style.fontSize * sizeFactor);
            return scaled;
        }
    }
}
