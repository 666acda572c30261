/*
 * Renders the level editor promo tile. On enable it unlocks the level editor world if the editor
 * is available and that world is still locked. It then greys the tile and hides its sparkle when
 * the editor is unavailable. A click opens the LevelEditorCreate menu if the world is unlocked,
 * and otherwise shows an error dialog with the unlock-condition text.
 */
using CYVATRA.Level;
using UnityEngine;
using CYVATRA.LevelEditor.UI.Dialogues;

namespace CYVATRA.UI.Level
{
    [AddComponentMenu("CYVATRA/UI/Level Editor Promo Item")]
    public sealed class UILevelEditorPromoItem : AbstractLevelItem<LevelEditorPromo>
    {
        protected override void OnEnable()
        {
            base.OnEnable();

            if (LevelManagerCYVATRA.Instance.IsLevelEditorAvailable && !LevelManagerCYVATRA.Instance.LevelEditorWorld.IsUnlocked)
            {
                LevelManagerCYVATRA.Instance.UnlockWorld(LevelManagerCYVATRA.Instance.LevelEditorWorld);
            }

            cachedGameObject.SetSaturation(!LevelManagerCYVATRA.Instance.IsLevelEditorAvailable ? 0f : 1f);

            EnableSparkle(LevelManagerCYVATRA.Instance.IsLevelEditorAvailable);
        }

        /// <summary>
        /// Called from the inspector
        /// </summary>
        private void OnClick()
        {
            var world = LevelManagerCYVATRA.Instance.LevelEditorWorld;

            if (world.IsUnlocked)
            {
                MenuManager.Instance.ActivateMenu("LevelEditorCreate");
            }
            else
            {
                ErrorMessageDialogue.Instance.Show("condition_unlock_editor_txt");
            }
        }
    }
}
