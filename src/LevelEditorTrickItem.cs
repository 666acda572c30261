/*
 * Editor-side behaviour for a placed trick object: it adds an outline material to each of its
 * meshes so the object can be highlighted or recoloured, and it reports trigger contacts to its
 * drag-and-drop UI item. Awake appends the settings' outline material to each mesh's materials and
 * keeps each mesh's own instance, which HighlightMesh and SetOutlineColor then change. Trigger
 * events count overlaps with other trick objects and track the areas entered, but only while this
 * object's UI item is the one being dragged.
 */
using UnityEngine;
using elbeRo.General;
using UILevelEditorDragDropItem = CYVATRA.LevelEditor.UI.DragDrop.TrickUIItem;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using System.Collections.Generic;

using DictionaryString = System.Collections.Generic.Dictionary<string, string>;
using DictionaryStringList = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;
using TricksetsList = System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>>;

public class LevelEditorTrickItem : CachedMonoBehaviour
{
    [SerializeField]
    private GameObject[] meshes;

    /// <summary>
    /// Holds one outline material per entry in meshes, at the same index, and is filled in Awake.
    /// </summary>
    private Material[] coloredOutlines;

    private LevelEditorTrickMetaData trickMetaData;

    public LevelEditorTrickMetaData TrickMetaData
    {
        get { return this.trickMetaData; }
        set { this.trickMetaData = value; }
    }

    private UILevelEditorDragDropItem trickUIItem;

    public UILevelEditorDragDropItem TrickUIItem
    {
        get { return this.trickUIItem; }
        set { this.trickUIItem = value; }
    }

    private Vector3 lastPosition;

    public Vector3 LastPosition
    {
        get { return this.lastPosition; }
        set { this.lastPosition = value; }
    }

    private Color baseOutlineColor;
    private Color baseHighlightColor;

    protected override void Awake()
    {
        base.Awake();

        if (meshes != null)
        {
            if (coloredOutlines == null)
            {
                coloredOutlines = new Material[meshes.Length];
                for (int i = 0; i < meshes.Length; i++)
                {
                    var mesh = meshes[i];

                    // Renderer.materials hands back a copy of the array, so a new array with one
                    // extra slot is built and assigned back; a mesh with 2 materials gets the
                    // outline at index 2.
                    var arr = mesh.renderer.materials;
                    var newArr = new Material[arr.Length + 1];

                    for (int j = 0; j < arr.Length; j++)
                    {
                        newArr[j] = arr[j];
                    }

                    newArr[arr.Length] = LevelEditorSettings.Instance.ColoredOutline;
                    mesh.renderer.materials = newArr;

                    // Taken from the renderer after assignment rather than from the settings
                    // asset, so later colour changes reach this mesh's copy instead of the shared
                    // material.
                    coloredOutlines[i] = mesh.renderer.materials[arr.Length];
                }

                // The asset's colours are kept so that HighlightMesh can reuse their RGB while
                // switching only the alpha.
                baseOutlineColor = LevelEditorSettings.Instance.ColoredOutline.GetColor("_OutlineColor");
                baseHighlightColor = LevelEditorSettings.Instance.ColoredOutline.GetColor("_HighlightColor");
            }
        }
    }

    public void HighlightMesh(bool enable)
    {
        if (meshes != null)
        {
            // Enabling gives alpha 1 and disabling gives alpha 0, with the base RGB kept.
            var outline = new Color(baseOutlineColor.r, baseOutlineColor.g, baseOutlineColor.b, enable ? 1.0f : 0.0f);
            var highlight = new Color(baseHighlightColor.r, baseHighlightColor.g, baseHighlightColor.b, enable ? 1.0f : 0.0f);

            for (int i = 0; i < meshes.Length; i++)
            {
                var mesh = meshes[i];

                coloredOutlines[i].SetColor("_OutlineColor", outline);
                coloredOutlines[i].SetColor("_HighlightColor", highlight);

                mesh.renderer.materials[mesh.renderer.materials.Length - 1] = coloredOutlines[i];
            }
        }
    }

    public void SetOutlineColor(Color color)
    {
        if (meshes != null)
        {
            for (int i = 0; i < meshes.Length; i++)
            {
                var mesh = meshes[i];
                coloredOutlines[i].SetColor("_OutlineColor", color);
                mesh.renderer.materials[mesh.renderer.materials.Length - 1] = coloredOutlines[i];
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        var item = other.gameObject.GetComponent<LevelEditorTrickItem>();

        // Contacts are ignored unless this object's UI item is the one currently being dragged.
        if (UILevelEditorDragDropItem.ActiveDraggedObject == null ||
            UILevelEditorDragDropItem.ActiveDraggedObject != trickUIItem)
        {
            return;
        }

        if (item)
        {
            trickUIItem.CollisionCount++;
        }

        var area = other.GetComponent<LevelEditorArea>();
        if (area)
        {
            // The area's flag is set on enter and cleared on exit through UpdateAreaFlags.
            trickUIItem.UpdateAreaFlags(area.AreaFlag, true);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        var item = other.gameObject.GetComponent<LevelEditorTrickItem>();

        if (UILevelEditorDragDropItem.ActiveDraggedObject == null ||
            UILevelEditorDragDropItem.ActiveDraggedObject != trickUIItem)
        {
            return;
        }

        if (item)
        {
            // The decrement stops at 0, so an exit without a counted enter leaves the count at 0
            // rather than -1.
            trickUIItem.CollisionCount = trickUIItem.CollisionCount > 0 ? trickUIItem.CollisionCount - 1 : 0;
        }

        var area = other.GetComponent<LevelEditorArea>();
        if (area)
        {
            trickUIItem.UpdateAreaFlags(area.AreaFlag, false);
        }
    }
}
