/*
 * Deletes a placed trick from the level editor: the menu's count for the current trickset drops by
 * one, the original item gets one back, and the trick's world object is unhighlighted, returned to
 * the pool and its UI item destroyed, with an optional sound.
 */
using UnityEngine;
using elbeRo.Audio;
using elbeRo.Pooling;
using UILevelEditorDragDropItem = CYVATRA.LevelEditor.UI.DragDrop.TrickUIItem;

public   class UILevelEditorDeleteButton : MonoBehaviour
{
    [SerializeField]
    private GameObject trickItem;

    [SerializeField]
    AudioObject deleteSound;

    public void DeleteTrickItem()
    {
        if (trickItem)
        {
            UILevelEditorDragDropItem trick = trickItem.GetComponent<UILevelEditorDragDropItem>();
            if (trick)
            {
                trick.LevelEditorMenu.CurrentObjectAmount[trick.LevelEditorMenu.CurrentTrickset]--;

                UILevelEditorDragDropItem original = trick.Original;
                original.ChangeAmount(original.LevelEditorMenu.CurrentTrickset, 1);
            }

            LevelEditorTrickItem worldItem = trick.WorldObjectInstance.GetComponent<LevelEditorTrickItem>();
            worldItem.HighlightMesh(false);
            if (deleteSound != null)
            {
                AudioManager.Play(deleteSound);
            }

            GameObjectPool.ReturnToPool(trick.WorldObjectInstance);
            Destroy(this.trickItem.gameObject);
        }
    }
}
