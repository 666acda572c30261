/*
 * Show action that runs when a level editor test play ends. It tracks a level-complete event under
 * the level's name, opens the test-finished dialogue and stays unfinished until the player picks
 * an option. Editing and sharing write the next menu and scene into the shared string parameters
 * before the action finishes. Playing again restarts the level without finishing the action.
 */
using UnityEngine;
using elbeRo.StateMachine.Parameters;
using CYVATRA.LevelEditor.UI;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Show.Actions;
using CYVATRA.LevelEditor.Level;

namespace CYVATRA.LevelEditor.Show.Actions
{
    [AddComponentMenu("CYVATRA/LevelEditor/Finish Test Mode")]
    public class FinishTestModeShow : AbstractShowAction
    {
        [SerializeField]
        StringParameter nextMenu;
        [SerializeField]
        StringParameter nextScene;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // This is reset on each entry so the state machine waits for a dialogue choice instead
            // of moving on at once.
            IsFinished = false;
            SelriNex.Unity.Spil.Instance.TrackLevelCompleteEvent(Runtime.LevelController.Level.name);
            TestModeFinishedDialogue.Instance.Show(CustomShowPlayLevelAgain, CustomShowEditLevel, CustomShowShareLevel);
        }

        void CustomShowPlayLevelAgain()
        {
            CYVATRA.Level.LevelManager.RestartLevel();
        }

        void CustomShowEditLevel()
        {
            nextMenu.Value = "LevelEditor";
            nextScene.Value = "LevelEditor";
            IsFinished = true;
        }

        void CustomShowShareLevel()
        {
            CustomLevelHUD levelHUD = elbeRo.Singleton.MonoBehaviourSingleton<elbeRo.UI.Window.MenuManager>.Instance.CurrentMenu as CustomLevelHUD;
            // Sharing only goes ahead when the current menu is the custom level HUD; otherwise the
            // choice does nothing and the action stays unfinished.
            if (levelHUD != null)
            {
                levelHUD.HideAllTicks();
                nextMenu.Value = "LevelEditorNew";
                nextScene.Value = "MainMenu";
                // IsFinished is set only in this callback, so the show waits until sharing reports
                // back.
                Utilities.ShareLevel(() =>
                    {
                        IsFinished = true;
                    });
            }
        }
    }
}
