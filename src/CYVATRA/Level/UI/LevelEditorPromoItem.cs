/*
 * Menu item that promotes the level editor. Each time it is enabled, it unlocks the shared level
 * editor world if that world's requirement is met, then shows itself greyed out and without
 * sparkle until the world is unlocked. Clicks are passed on to the world's interaction.
 */
using UnityEngine;
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.World;
using CYVATRA.Level;
using CYVATRA.World;
using CYVATRA.UI;
using elbeRo.UI.Window;

namespace CYVATRA.Level.UI
{
    [AddComponentMenu("CYVATRA/UI/Level Editor Promo Item")]
    public sealed class LevelEditorPromoItem : AbstractLevelItem
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            LevelEditorWorld world = Utilities.LevelEditorWorld;
            // This runs on every enable, so the unlock happens the first time the item is shown
            // after the required level is won.
            if (world.UnlockRequirementsFulfilled && !world.IsUnlocked)
            {
                WorldManager.UnlockWorld(world, false);
            }

            gameObject.SetSaturation(world.IsUnlocked ? 1.0f : 0.0f);
            EnableSparkle(world.IsUnlocked);
        }

        void OnClick()
        {
            Utilities.LevelEditorWorld.TryInteraction();
        }
    }
}
