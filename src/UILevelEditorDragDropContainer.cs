/*
 * Drag-and-drop container carrying an id set in the inspector.
 */
using UnityEngine;

public   class UILevelEditorDragDropContainer : UIDragDropContainer
{
    [SerializeField]
    int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
}
