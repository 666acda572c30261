using UnityEngine;

namespace CYVATRA.DebugConsole
{
    /// <summary>
    /// IMGUI drop-down: a button with the current entry; pressing it opens the list below it, and
    /// picking an entry selects it and closes the list.
    /// </summary>
    public class ComboBox
    {
        private bool isOpen;

        public int SelectedIndex { get; private set; }

        public int List(string buttonText, string[] list, GUIStyle listStyle)
        {
            if (GUILayout.Button(buttonText))
            {
                isOpen = !isOpen;
            }

            if (isOpen)
            {
                int picked = listStyle != null ? GUILayout.SelectionGrid(-1, list, 1, listStyle) : GUILayout.SelectionGrid(-1, list, 1);
                if (picked >= 0)
                {
                    SelectedIndex = picked;
                    isOpen = false;
                }
            }

            return SelectedIndex;
        }
    }
}
