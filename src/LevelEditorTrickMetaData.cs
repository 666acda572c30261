/*
 * Describes one placeable trick as an asset: its id, prefabs, image, scale, rotation, editor
 * collision bounds, placement limits and unlock rules. IsBought is stored through cloud save per
 * trick id, and IsUnlocked combines it with the stars won on the unlocking level. GetElements
 * turns a placement position into the scene elements to spawn, and subclasses override it for
 * tricks made of several objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Base;

using DictionaryString = System.Collections.Generic.Dictionary<string, string>;
using DictionaryStringList = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;
using CYVATRA.Level;
using CYVATRA.Show.Tricks;
using CYVATRA.LevelEditor.UI.DragDrop;

namespace CYVATRA.LevelEditor.Tricks {
[Serializable]
public class TrickData : ScriptableObject
{
    [elbeRo.AssetVerifier.Attributes.VerifyNotEmpty]
    [SerializeField]
    private int id;

    public int Id { get { return this.id; } }

    public bool IsBought
    {
        // The key joins a prefix with the id, so id 7 uses TrickItemBought7. Reading merges the
        // local and cloud values with OR, so a purchase recorded on either side counts, and
        // setting merges with the cloud value through OR as well.
        get { return CYVATRA.CloudSave.GetBool("TrickItemBought" + id, (local, cloud) => { return local || cloud; }); }
        set { CYVATRA.CloudSave.SetBool("TrickItemBought" + id, value, (target, cloud) => { return target || cloud; }); }
    }

    public bool IsUnlocked
    {
        get
        {
            // A trick without an unlocking level is always unlocked; otherwise at least one star
            // won on that level, or buying the trick, unlocks it.
            if (levelToUnlock)
            {
                return levelToUnlock.WonStars > 0 || IsBought;
            }
            else
            {
                return true;
            }
        }
    }

    [SerializeField]
    private RegularLevelData levelToUnlock;

    public RegularLevelData LevelToUnlock
    {
        get { return levelToUnlock; }
    }

    [SerializeField]
    [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
    protected GameObject trickPrefab;

    [SerializeField]
    [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
    private GameObject editorTrickPrefab;

    [SerializeField]
    [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
    private SerializedSprite image;

    [SerializeField]
    protected Vector3 trickScale = Vector3.one;

    [SerializeField]
    protected Vector3 trickRotation;

    [SerializeField]
    [elbeRo.AssetVerifier.Attributes.VerifyNotEmpty]
    private Vector2 editorCollisionBounds;

    private TrickUIItem original;

    public GameObject EditorTrickPrefab
    {
        get { return editorTrickPrefab; }
    }

    public SerializedSprite Image
    {
        get { return image; }
    }

    public Vector2 EditorCollisionBounds
    {
        get { return editorCollisionBounds; }
    }

    [SerializeField]
    [elbeRo.AssetVerifier.Attributes.VerifyNotEmpty]
    private int maximumAmount;

    public int MaximumAmount
    {
        get { return maximumAmount; }
    }

    [SerializeField]
    [EnumFlagMask]
    private LevelEditorAreaFlag allowedPlacementAreas = (LevelEditorAreaFlag)(-1);

    public LevelEditorAreaFlag AllowedPlacementAreas
    {
        get { return this.allowedPlacementAreas; }
        set { this.allowedPlacementAreas = value; }
    }

    public TrickUIItem Original
    {
        get { return this.original; }
        set { this.original = value; }
    }

    [SerializeField]
    private bool enableSurfaceSnapping = false;

    public bool EnableSurfaceSnapping
    {
        get { return this.enableSurfaceSnapping; }
        set { this.enableSurfaceSnapping = value; }
    }

    public virtual List<TricksetElement> GetElements(Vector3 position)
    {
        // The default is a single element at the given position with the asset's scale, and its
        // rotation converted from Euler angles, so (0, 90, 0) turns it a quarter turn about the up
        // axis.
        List<TricksetElement> newElements = new List<TricksetElement>();

        TricksetElement newElement = new TricksetElement();
        newElement.Position = position;
        newElement.Scale = trickScale;
        newElement.Rotation = Quaternion.Euler(trickRotation);
        newElement.Prefab = trickPrefab;

        newElements.Add(newElement);

        return newElements;
    }
}
}
