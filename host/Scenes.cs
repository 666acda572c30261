// The host's scene builders: for each scene the game loads by name, the root objects with the
// game's own components, as the scene file would hold them. No scene files, no art.
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "MainMenu": MainMenu(); break;
                case "FreeShow": FreeShowScene.Build(); LevelEditorScene.CompleteFreeShow(); break;
                case "LevelEditor": LevelEditorScene.Build(); break;
                case "MultiplayerShow": MultiplayerScene.BuildShow(); break;
                default: Debug.LogWarning("[Host] no builder for scene " + scene); break;
            }
            TextIds.Apply();
        }

        /// <summary>The boot scene.</summary>
        private static void MainMenu()
        {
            MainMenuScene.Build();
            MultiplayerScene.CompleteLeaderboard();
            LevelEditorScene.CompleteMainMenu();
        }
    }
}
