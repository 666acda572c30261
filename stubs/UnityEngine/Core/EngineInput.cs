// Stand-in only (no Unity counterpart): the presses, clicks and typed lines that the host or a test
// sends to the game, read by the engine stand-in's IMGUI and UI parts, and what IMGUI drew last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineInput
    {
        private static readonly List<string> pressed = new List<string>();
        private static string typed;

        /// <summary>Called with each clicked object; the UI stand-ins hook their click handling in here.</summary>
        public static event Action<GameObject> Clicked;

        /// <summary>Queues a press of the first button with that label; "label#N" presses the N-th one drawn in a frame.</summary>
        public static void Press(string label) { pressed.Add(label); }

        /// <summary>True once for each queued press of this label and number (IMGUI buttons ask it).</summary>
        internal static bool ConsumePress(string label, int number)
        {
            return label != null && pressed.Remove(number == 1 ? label : label + "#" + number);
        }

        public static IList<string> PendingPresses { get { return pressed; } }

        /// <summary>Text for the IMGUI text field that has the focus; it takes the text in the next frame it is drawn.</summary>
        public static void TypeLine(string line) { typed = line; }

        /// <summary>Typed text that no text field has taken yet.</summary>
        public static string PendingText { get { return typed; } set { typed = value; } }

        /// <summary>The labels and the number of text fields IMGUI drew in the last frame.</summary>
        public static IList<string> DrawnLabels { get; internal set; } = new List<string>();
        public static int DrawnTextFields { get; internal set; }

        /// <summary>A click, as a finger's tap on the object: nothing when its collider is off.</summary>
        public static void Click(GameObject target)
        {
            Collider collider = target.GetComponent<Collider>();
            if (collider != null && !collider.enabled) return;
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            if (Clicked != null) Clicked(target);
        }

        public static void Clear() { pressed.Clear(); typed = null; }
    }
}
