/*
 * A clickable UI element that loads the scene named by levelName, optionally showing a loading
 * menu first. Once the scene is loaded, it activates a follow-up menu and starts the assigned
 * music.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using UnityEngine;
using CYVATRA.LevelEditor.Level;
using CYVATRA.Level;
using elbeRo.Audio;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/UILoadLevel")]
    public class UILoadLevel : UIBase
    {
        public string levelName;
        public AudioClip music;
        public string menu;
        public string loadingMenu = string.Empty;
        public float FadeTime = 2.0f;

        protected virtual void OnClick()
        {
            MovieBars.Hide();

            if (string.IsNullOrEmpty(levelName))
            {
                Debug.LogError("Please define a level name to load");
                return;
            }

            if(!string.IsNullOrEmpty(loadingMenu))
            {
                var lastMenu = MenuManager.Instance.CurrentMenu;
                // The previous menu is removed, and the scene load starts, only after the loading
                // menu has been activated.
                MenuManager.Instance.ActivateMenu(loadingMenu, () => {

                    if (lastMenu)
                        MenuManager.Instance.DeactivateMenuImmediately(lastMenu);

                    LoadScene();

                }, MenuDeactivationType.None);
            }
            else
                LoadScene();
           
        }

        protected void LoadScene()
        {
            // Chosen before loading, from the level that is current at click time: a custom level
            // returns to the level editor menu instead of the configured one.
            string nextMenu = LevelManager.CurrentLevelController.Level is CustomLevelData ? "LevelEditorNew" : menu;

            SceneUtility.LoadScene(levelName, (string sceneName) =>
            {
                if (!string.IsNullOrEmpty(nextMenu))
                {
                    MenuManager.Instance.ActivateMenu(nextMenu);
                }

                // The music is played by its clip name through the audio manager.
                if (music)
                    AudioManager.Play(music.name);
            });
        }
    }
}
