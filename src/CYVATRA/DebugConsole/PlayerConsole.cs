/*
 * Draws the "Player" debug panel: a three-column language picker, buttons that add, zero or remove
 * credits, and buttons that wipe saved preferences. "Reset Everything" deletes all PlayerPrefs,
 * then writes default values back for trick, tutorial, level and costume keys through
 * PlayerPrefsManager and CloudSave.
 */
using elbeRo.Debugging.Console;
using elbeRo.Localization;
using elbeRo.Platform;
using UnityEngine;

namespace CYVATRA.DebugConsole
{
    public class PlayerConsole : AbstractConsole
    {
        /// <summary>
        /// Starts at 0 and is not read from Localizer.CurrentLanguage, so the grid highlights the
        /// first language until another is picked.
        /// </summary>
        int languageIndex = 0;

        public override string Name
        {
            get { return "Player"; }
        }

        public override void OnGUI()
        {
            DrawPlayerPrefs();
        }

        private void DrawPlayerPrefs()
        {
            using (new GUILayout.VerticalScope())
            {
                using (new GUILayout.HorizontalScope())
                {
                    int selectedIndex = GUILayout.SelectionGrid(languageIndex, Localizer.Languages, 3);
                    // The language is assigned only when the grid selection changes, not on every
                    // repaint.
                    if (languageIndex != selectedIndex)
                    {
                        languageIndex = selectedIndex;
                        Localizer.CurrentLanguage = Localizer.Languages[languageIndex];
                    }
                }
                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Add 1000000 Credits"))
                    {
                        LocalPlayer.AddCredits(1000000);
                    }
                    if (GUILayout.Button("Reset Credits"))
                    {
                        LocalPlayer.RemoveCredits(LocalPlayer.GetCredits());
                    }
                    if (GUILayout.Button("Remove 1000000 Credits"))
                    {
                        // Clamped to the current balance so the removal never exceeds it. For
                        // example, with 250000 credits it removes 250000, not 1000000.
                        LocalPlayer.RemoveCredits(Mathf.Clamp(1000000, 0, LocalPlayer.GetCredits()));
                    }
                }
                using (new GUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset Player Prefs"))
                    {
                        PlayerPrefs.DeleteAll();
                    }
                    if (GUILayout.Button("Reset Everything"))
                    {
                        PlayerPrefs.DeleteAll();
                        // Writes defaults after the wipe: IsNewTrick0 to IsNewTrick99 are set to
                        // true, and TutorialScreenAccepted0 to 99 are set to 0.
                        for (int i = 0; i < 100; i++)
                        {
                          PlayerPrefsManager.SetBool("IsNewTrick" + i, true);
                        }
                        for (int i = 0; i < 100; i++)
                        {
                          PlayerPrefsManager.SetInt("TutorialScreenAccepted" + i, 0);
                        }
                        for (int i = 0; i < 1000; i++)
                        {
                            // Level keys run from LevelUnlocked0 to LevelUnlocked999. Every
                            // CloudSave write here passes a callback that returns its first
                            // argument.
                            CloudSave.SetBool("LevelUnlocked" + i, false, (target, cloud) => target);
                            
                        }
                        for (int i = 0; i < 100; i++)
                        {
                            CloudSave.SetBool("HasCostume" + i, false, (target, cloud) => target);
                            CloudSave.SetBool("CostumeUnlocked" + i, false, (target, cloud) => target);
                            PlayerPrefsManager.SetInt("ShouldShowNewCostume" + i, 1);
                        }
                        CloudSave.SetInt("SelectedCostume", 0, (target, cloud) => target);
                    }
                }
            }
        }
    }
}
