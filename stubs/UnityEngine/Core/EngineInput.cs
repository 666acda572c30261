// Stand-in only (no Unity counterpart): the presses, clicks and typed lines that the host or a test
// sends to the game, read by the engine stand-in's IMGUI and UI parts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineInput
    {
        private static readonly List<string> pressed = new List<string>();
        private static readonly Queue<string> lines = new Queue<string>();

        /// <summary>Called with each clicked object; the UI stand-ins hook their click handling in here.</summary>
        public static event Action<GameObject> Clicked;

        /// <summary>Text that IMGUI text fields return while it is set.</summary>
        public static string TypedText;

        public static void Press(string label) { pressed.Add(label); }

        /// <summary>True once for each queued press of this label (IMGUI buttons ask it).</summary>
        public static bool ConsumePress(string label)
        {
            return label != null && pressed.Remove(label);
        }

        public static IList<string> PendingPresses { get { return pressed; } }

        public static void TypeLine(string line) { lines.Enqueue(line); }

        public static bool TryTakeLine(out string line)
        {
            line = lines.Count > 0 ? lines.Dequeue() : null;
            return line != null;
        }

        public static void Click(GameObject target)
        {
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            if (Clicked != null) Clicked(target);
        }

        public static void Clear() { pressed.Clear(); lines.Clear(); TypedText = null; }
    }
}
