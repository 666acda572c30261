/*
 * Drives a draggable trick icon in the level editor UI and keeps a pooled 3D world object in step
 * with it. Dragging an unlocked grid icon makes a drag copy through the NGUI base class, spawns
 * the trick's editor prefab under the current trickset and highlights the allowed placement zones.
 * Each move projects the UI position into the world and colours the outline red or white by
 * collisions and area flags. On release the copy is either cloned into the active drop zone as a
 * persistent object or its world object is given back, and a persistent object that lands badly is
 * put back at its last positions. Per-trickset counters on grid items cap how many copies can be
 * placed, and the static ActiveDraggedObject and drop events expose each drag to other code.
 */
using UnityEngine;
using elbeRo.Audio;
using elbeRo.Pooling;
using elbeRo.Singleton;
using CYVATRA.LevelEditor.UI.Dialogues;
using System;
using System.Collections.Generic;
using UILevelEditorDragDropItem = CYVATRA.LevelEditor.UI.DragDrop.TrickUIItem;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;

namespace CYVATRA.LevelEditor.UI.DragDrop {
/// <summary>
/// UILevelEditorDragDropItem.cs
/// The UI version of a trick object represents the draggable Trick Image shown in the UILevelEditorDraw.
/// </summary>
public class TrickUIItem : UIDragDropItem
{
    /// <summary>
    /// Result of Snap: NO_SNAP_SUPPORTED when the trick does not enable surface snapping, SUCCESS
    /// when the snapped object overlaps no other trick, FAILURE when it overlaps one.
    /// </summary>
    public enum SnapState
    {
        NO_SNAP_SUPPORTED,
        SUCCESS,
        FAILURE
    }

    /// <summary>
    /// UI is a grid icon that spawns copies, UI_COPY is a drag copy that has not been dropped yet,
    /// PERSISTENT_OBJECT is a placed clone that is dragged directly, and LOCKED cannot be dragged
    /// and opens the locked dialog when clicked.
    /// </summary>
    public enum TrickObjectState
    {
        UI,
        UI_COPY,
        PERSISTENT_OBJECT,
        LOCKED
    }

    /// <summary>
    /// Set in StartDragging to the item actually being moved (the drag copy or a placed item) and
    /// cleared at the end of OnDragDropRelease, so it is null between drags.
    /// </summary>
    public static UILevelEditorDragDropItem ActiveDraggedObject = null;

    //events
    public static Action<GameObject> onDropSuccess;
    /// <summary>
    /// Both events are raised at the end of OnDragDropRelease with the released item;
    /// CloneAndConfigureTrickElement also raises onDropSuccess with the new clone, so one
    /// successful placement raises onDropSuccess twice, and onDropFail is raised with null when the
    /// clone lacks this component.
    /// </summary>
    public static Action<GameObject> onDropFail;

    [SerializeField]
    private UILevelEditorMenu levelEditorMenu;
    public UILevelEditorMenu LevelEditorMenu { get { return levelEditorMenu; } }

    [SerializeField]
    private BoxCollider boxCollider;
    public BoxCollider BoxCollider { get { return boxCollider; } }

    [SerializeField]
    private UIDragScrollView dragScrollView;
    public UIDragScrollView DragScrollView { get { return dragScrollView; } }

    [SerializeField]
    private UISprite trickImage;
    public UISprite TrickImage { get { return trickImage; } }

    [SerializeField]
    private GameObject lockImage;

    [SerializeField]
    private GameObject deleteButton;

    [SerializeField]
    private GameObject counter;
    public GameObject Counter { get { return counter; } }

    [SerializeField]
    private UILabel counterLabel;

    [SerializeField]
    private GameObject backgroundButton;

    [SerializeField]
    private UISprite boundsSprite;

    [SerializeField]
    private UISprite[] arrows;
    public UISprite[] Arrows { get { return arrows; } }

    [SerializeField]
    private AudioObject dragSound;

    [SerializeField]
    private AudioObject releaseSound;

    [SerializeField]
    private AudioObject releaseErrorSound;

    /// <summary>
    /// Metadata of the trick; set by UpdateValues on grid items and copied onto drag copies and
    /// clones, which read its prefab, collider bounds and allowed areas.
    /// </summary>
    private LevelEditorTrickMetaData trickItem;
    public LevelEditorTrickMetaData TrickItem
    {
        get { return trickItem; }
        set { trickItem = value; }
    }

    /// <summary>
    /// The collision count. This counts how often the trick collides with other tricks.
    /// </summary>
    private int collisionCount = 0;
    /// <summary>
    /// Any non-zero value makes a placement invalid in OnDragDropMove and OnDragDropRelease; it is
    /// reset to 0 when a persistent object is put back after a failed move.
    /// </summary>
    public int CollisionCount
    {
        get { return collisionCount; }
        set { collisionCount = value; }
    }

    /// <summary>
    /// The previous position.
    /// Used to restore a certain UI position on failure.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Local UI position saved after every release; a persistent object that fails a move, or whose
    /// snap overlaps another trick, is put back here.
    /// </summary>
    public Vector3 LastPosition
    {
        get { return lastPosition; }
        set { lastPosition = value; }
    }

    /// <summary>
    /// The internal flags. Flags describe where exactly this item currently resides.
    /// </summary>
    private LevelEditorAreaFlag currentFlags = LevelEditorAreaFlag.None;
    /// <summary>
    /// A placement is valid only when these flags are not None and are a subset of the trick's
    /// AllowedPlacementAreas. With allowed A|B, flags A pass since (A|B)&amp;A == A, but A|C fail
    /// since (A|B)&amp;(A|C) == A, not A|C.
    /// </summary>
    public LevelEditorAreaFlag CurrentFlags
    {
        get { return currentFlags; }
        set { currentFlags = value; }
    }
    /// <summary>
    /// Snapshot of currentFlags taken when a drag starts, restored when a persistent object's move
    /// is rejected.
    /// </summary>
    private LevelEditorAreaFlag oldAreaFlags = LevelEditorAreaFlag.None;

    /// <summary>
    /// Stores the amount of each trickset.
    /// </summary>
    private List<int> count = new List<int>() { 0, 0, 0, 0 };

    /// <summary>
    /// Set by CheckAmountAndToggleStatus; while true a grid item in UI state ignores StartDragging,
    /// so no more copies can be pulled from it.
    /// </summary>
    private bool copyingDisabled = false;

    /// <summary>
    /// Returns the original UI element. We need access to the original element in case we didn't get
    /// over a dropping zone.
    /// On this occasion we need to restore the original image and the item count.
    /// </summary>
    private UILevelEditorDragDropItem original = null;
    /// <summary>
    /// The grid item a drag copy came from; clones inherit it, and ChangeAmount(-1) is called on it
    /// to spend one from its counter. It stays null on grid items themselves, which is how
    /// ChangeAmount tells them apart.
    /// </summary>
    public UILevelEditorDragDropItem Original
    {
        get { return original; }
        set { original = value; }
    }

    /// <summary>
    /// The 3D object standing in for this item; a drag copy hands it over to its clone, so both
    /// refer to the same object after a successful drop.
    /// </summary>
    private GameObject worldObjectInstance;
    public GameObject WorldObjectInstance
    {
        get { return this.worldObjectInstance; }
        set { this.worldObjectInstance = value; }
    }

    /// <summary>
    /// Represents a trick object state.
    /// </summary>
    private TrickObjectState trickState = TrickObjectState.UI;

    /// <summary>
    /// Besides storing the state, the setter greys out all child sprites when LOCKED, shows the
    /// lock image only when LOCKED, shows the counter only in UI state, and adds or removes the
    /// locked-click handler. Removing a handler that was never added leaves the delegate unchanged.
    /// </summary>
    public TrickObjectState TrickState
    {
        get
        {
            return this.trickState;
        }
        set
        {
            this.trickState = value;

            // Passing true includes inactive children, so hidden elements already have the right
            // saturation once they are shown.
            UISaturation[] elems = this.gameObject.GetComponentsInChildren<UISaturation>(true);
            for (int i = 0; i < elems.Length; i++)
            {
                elems[i].Saturation = (this.trickState == TrickObjectState.LOCKED) ? 0f : 1f;
            }

            if (this.lockImage)
            {
                NGUITools.SetActive(this.lockImage, (this.trickState == TrickObjectState.LOCKED));
                // The loop above greyed the lock image too when LOCKED; it is put back to full
                // colour so the lock stays readable. This expects a UISaturation on the lock
                // image.
                this.lockImage.GetComponent<UISaturation>().Saturation = 1f;
            }

            if (this.counter)
            {
                NGUITools.SetActive(this.counter, (this.trickState == TrickObjectState.UI));
            }

            if (this.trickState == TrickObjectState.LOCKED)
            {
                UIEventListener.Get(this.gameObject).onClick += HandleLockedItemClickedEvent;
            }
            else
            {
                UIEventListener.Get(this.gameObject).onClick -= HandleLockedItemClickedEvent;
            }
        }
    }

    /// <summary>
    /// Makes the InitialFingerOffset lift apply only once, on the first move of a drag copy.
    /// </summary>
    private bool offsetEnabled = false;

    //---

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        UIEventListener listener = UIEventListener.Get(gameObject);
        // Clicks on any item go to SetSelectedCallback, which only selects items that are not
        // cloned on drag.
        listener.onClick += SetSelectedCallback;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Refits the bounds sprite whenever the item becomes active; it does nothing while no
        // world object is attached.
        AdjustBoundary(this);
    }

    /// <summary>
    /// Updates the values.
    /// </summary>
    /// <param name="trick">Trick.</param>
    public void UpdateValues(LevelEditorTrickMetaData trick)
    {
        // Must be set before InitializeCounter, which falls back to this field to reset all four
        // counters to the trick's MaximumAmount.
        trickItem = trick;

        if (trickImage != null && trick.Image != null)
        {
            trickImage.ApplySerializedSprite(trick.Image);
        }

        InitializeCounter();

        if (levelEditorMenu)
        {
            UpdateLabel(levelEditorMenu.CurrentTrickset);
        }
    }

    /// <summary>
    /// Starts the dragging.
    /// Sets the object as draggable, prepares the dragging zones and instantiates the delegate object.
    /// </summary>
    public override void StartDragging()
    {
        // Three paths: locked items never drag; grid items (UI) make a drag copy and a new world
        // object; copies and placed items drag themselves and reuse their existing world object.
        if (this.trickState == TrickObjectState.LOCKED)
        {
            return;
        }
        else if (this.trickState == TrickObjectState.UI)
        {
            if (copyingDisabled == true)
            {
                return;
            }

            // Captured before the base call because the base call changes which object the current
            // touch refers to; the drag copy is read back from UICamera.currentTouch.current
            // afterwards and given these values.
            LevelEditorTrickMetaData t = this.trickItem;
            UILevelEditorDragDropItem orig = this;

            base.StartDragging();

            UILevelEditorDragDropItem dragged = UICamera.currentTouch.current.GetComponent<UILevelEditorDragDropItem>();
            if (dragged)
            {
                dragged.TrickItem = t;
                dragged.Original = orig;


                // Surface-snapping tricks light up only the Water zones; other tricks light up
                // every area they may be placed in.
                levelEditorMenu.ToggleHighlightPlacementZones(t.EnableSurfaceSnapping ? LevelEditorAreaFlag.Water : t.AllowedPlacementAreas, true);

                Vector3 insertionPosition = LevelEditorWorldCamera.Instance.UIToWorldPosition(
                    dragged.transform.position);

                // The world object is placed with the full configured offset;
                // TranslateColliderStartDrag then shifts its collider back along z so collisions
                // are tested without that z offset.
                insertionPosition += LevelEditorSettings.Instance.EditorObjectPositionOffset;

                // The instance comes from the pool and is parented under the container of the
                // trickset now open in the menu.
                GameObject worldObject = GameObjectPool.Instantiate(t.EditorTrickPrefab, Arena.Instance.Tricksets[levelEditorMenu.CurrentTrickset]);
                worldObject.transform.localScale = t.EditorTrickPrefab.transform.localScale;
                worldObject.transform.position = insertionPosition;

                LevelEditorTrickItem worldObjectTrickItem = worldObject.GetComponent<LevelEditorTrickItem>();
                worldObjectTrickItem.HighlightMesh(true);
                worldObjectTrickItem.TrickMetaData = t;
                worldObjectTrickItem.TrickUIItem = dragged;
                dragged.WorldObjectInstance = worldObject;

                // The 2D image is hidden while dragging, leaving the 3D world object as the
                // visible representation.
                dragged.TrickImage.enabled = false;

                TranslateColliderStartDrag(dragged.WorldObjectInstance);

                ActiveDraggedObject = dragged;

                AdjustBoundary(dragged);
            }
        }
        else
        {
            // Copies and placed items drag themselves without cloning; their collider is shifted
            // the same way as for a new world object.
            base.StartDragging();
            TranslateColliderStartDrag(this.worldObjectInstance);

            ActiveDraggedObject = this;
        }
    }

    /// <summary>
    /// Sizes and places the bounds sprite to frame the world object's collider on screen. Each
    /// projected point is scaled by NGUI's pixel-size adjustment so the size holds across
    /// resolutions; the offset is the projected collider centre minus the projected pivot. If the
    /// left and right extents project to x = 100 and x = 160, the sprite becomes 60 wide, and
    /// height is found the same way from the y extents.
    /// </summary>
    private void AdjustBoundary(UILevelEditorDragDropItem dragDropItem)
    {
        if (dragDropItem.WorldObjectInstance)
        {
            Bounds worldObjectColliderBoundings = dragDropItem.WorldObjectInstance.collider.bounds;
            // Uses this item's boundsSprite for the adjustment while resizing the boundsSprite of
            // the item passed in.
            float pixelScreenSizeAdjustment = UIRoot.GetPixelSizeAdjustment(boundsSprite.gameObject);
            Vector3 screenPoint = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(worldObjectColliderBoundings.center) * pixelScreenSizeAdjustment;
            Vector3 screenPointDragItem = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(dragDropItem.WorldObjectInstance.transform.position) * pixelScreenSizeAdjustment;
            Vector3 offset = screenPoint - screenPointDragItem;

            // this approach might not be the prettiest, but offers good results and intuitive support
            // multiple screensize appropriately. 
            Vector3 leftPoint = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(worldObjectColliderBoundings.center - new Vector3(worldObjectColliderBoundings.extents.x, 0, 0)) * pixelScreenSizeAdjustment;
            Vector3 rightPoint = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(worldObjectColliderBoundings.center + new Vector3(worldObjectColliderBoundings.extents.x, 0, 0)) * pixelScreenSizeAdjustment;
            Vector3 topPoint = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(worldObjectColliderBoundings.center - new Vector3(0, worldObjectColliderBoundings.extents.y, 0)) * pixelScreenSizeAdjustment;
            Vector3 bottomPoint = LevelEditorWorldCamera.Instance.camera.WorldToScreenPoint(worldObjectColliderBoundings.center + new Vector3(0, worldObjectColliderBoundings.extents.y, 0)) * pixelScreenSizeAdjustment;

            // Vector3.Distance also counts any z difference between the projected points, and the
            // cast to int truncates the fractional part.
            float distanceX = Vector3.Distance(rightPoint, leftPoint);
            float distanceY = Vector3.Distance(bottomPoint, topPoint);

            dragDropItem.boundsSprite.transform.localPosition = offset;
            dragDropItem.boundsSprite.width = (int)distanceX;
            dragDropItem.boundsSprite.height = (int)distanceY;
        }
    }

    /// <summary>
    /// Resets the collider centre to the prefab's and moves it against the z part of
    /// EditorObjectPositionOffset, dividing by local scale because the centre is in local units.
    /// With offset z = -2 and scale z = 0.5, center.z rises by 4 local units, which is 2 world
    /// units and cancels the offset. Only box, sphere and capsule colliders are handled, and each
    /// branch expects the prefab to carry the same collider type.
    /// </summary>
    private void TranslateColliderStartDrag(GameObject worldObject)
    {
        if (worldObject.collider is BoxCollider)
        {
            Vector3 center = (trickItem.EditorTrickPrefab.collider as BoxCollider).center;
            center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObject.transform.localScale.z);

            (worldObject.collider as BoxCollider).center = center;
        }
        else if (worldObject.collider is SphereCollider)
        {
            Vector3 center = (trickItem.EditorTrickPrefab.collider as SphereCollider).center;
            center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObject.transform.localScale.z);

            (worldObject.collider as SphereCollider).center = center;

        }
        else if (worldObject.collider is CapsuleCollider)
        {
            Vector3 center = (trickItem.EditorTrickPrefab.collider as CapsuleCollider).center;
            center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObject.transform.localScale.z);

            (worldObject.collider as CapsuleCollider).center = center;
        }
    }

    /// <summary>
    /// Deselecting every item in the drop zone first (this one included) leaves at most this item
    /// selected; selection shows the delete button and arrows and highlights the world mesh.
    /// </summary>
    public void SetItemSelected(bool selected = true)
    {
        if (selected == true)
        {
            DeactivateOtherDeleteButtons();
        }

        if (deleteButton)
        {
            deleteButton.SetActive(selected);
        }

        if (worldObjectInstance)
        {
            worldObjectInstance.GetComponent<LevelEditorTrickItem>().HighlightMesh(selected);
        }

        if (this.arrows != null)
        {
            for (int i = 0; i < this.arrows.Length; i++)
            {
                NGUITools.SetActive(this.arrows[i].gameObject, selected);
            }
        }
    }

    public void SetSelectedCallback(GameObject go)
    {
        // Placed clones have cloneOnDrag cleared, so clicks select them; items still cloned on
        // drag ignore the click.
        if (this.cloneOnDrag == false)
        {
            this.SetItemSelected();
        }
    }

    /// <summary>
    /// Only grid items (no original) keep counters. After adding amount, the menu's placed total
    /// for the trickset is compared with MaximumObjectAmount: at or above it, every grid item shows
    /// 0 and is disabled; exactly one below it, every grid item refreshes from its own counter,
    /// which re-enables them after a removal; otherwise only this item refreshes. With a maximum of
    /// 10, a total of 10 greys out the whole grid and a removal back to 9 restores it.
    /// </summary>
    public void ChangeAmount(int trickset, int amount)
    {
        if (original == null)
        {
            count[trickset] += amount;
            // CurrentObjectAmount is raised in OnDragDropRelease before cloning, so by the time a
            // clone calls ChangeAmount(-1) this total already includes the new object.
            int[] amounts = levelEditorMenu.CurrentObjectAmount;
            int maximumAmount = LevelEditorSettings.Instance.MaximumObjectAmount;
            if (amounts[trickset] >= maximumAmount)
            {
                UILevelEditorDragDropItem[] allOriginalItems = levelEditorMenu.Grid.GetComponentsInChildren<UILevelEditorDragDropItem>();
                for (int i = 0; i < allOriginalItems.Length; i++)
                {
                    allOriginalItems[i].UpdateLabel(trickset, true);
                    allOriginalItems[i].CheckAmountAndToggleStatus(trickset, true);
                }
            }
            else if (amounts[trickset] == maximumAmount - 1)
            {
                UILevelEditorDragDropItem[] allOriginalItems = levelEditorMenu.Grid.GetComponentsInChildren<UILevelEditorDragDropItem>();
                for (int i = 0; i < allOriginalItems.Length; i++)
                {
                    allOriginalItems[i].UpdateLabel(trickset);
                    allOriginalItems[i].CheckAmountAndToggleStatus(trickset);
                }
            }
            else
            {
                UpdateLabel(trickset);
                CheckAmountAndToggleStatus(trickset);
            }
        }
    }

    public void UpdateLabel(int trickset, bool forceZero = false)
    {
        if (counterLabel)
        {
            // forceZero shows "0" whatever the counter holds; it is used when the trickset's
            // global cap is reached.
            string t = (forceZero == true) ? "0" : count[trickset].ToString();
            counterLabel.text = t;
        }
    }

    /// <summary>
    /// add ORs the flags in, otherwise they are masked out: with A|B current, removing B leaves A,
    /// and adding B back gives A|B again.
    /// </summary>
    public void UpdateAreaFlags(LevelEditorAreaFlag flags, bool add)
    {
        if (add)
        {
            this.currentFlags |= flags;
        }
        else
        {
            this.currentFlags &= ~flags;
        }
    }

    /// <summary>
    /// Hides the background, counter and image so only the world object and bounds sprite represent
    /// the item, then refits the bounds sprite.
    /// </summary>
    public void SetPersistent()
    {
        NGUITools.SetActive(this.backgroundButton, false);
        NGUITools.SetActive(this.counter, false);
        NGUITools.SetActive(this.trickImage.gameObject, false);

        AdjustBoundary(this);
    }

    /// <summary>
    /// Callback for the dragdrop start event.
    /// UIDropItem overrides this callback.
    /// </summary>
    protected override void OnDragDropStart()
    {
        // Runs on the item actually being dragged: a fresh drag copy (still in UI state) or a
        // placed item.
        base.OnDragDropStart();

        this.SetItemSelected();

        if (this.trickState == TrickObjectState.UI)
        {
            NGUITools.SetActive(this.backgroundButton, false);
            if (this.counter)
            {
                NGUITools.SetActive(this.counter, false);
            }

            // Going through the property hides the counter, removes the locked-click handler and
            // marks the object as an undropped copy.
            this.TrickState = TrickObjectState.UI_COPY;
        }
        else if (this.trickItem)
        {
            levelEditorMenu.ToggleHighlightPlacementZones(this.trickItem.EnableSurfaceSnapping ? LevelEditorAreaFlag.Water : this.trickItem.AllowedPlacementAreas, true);
        }

        if (dragSound != null)
        {
            AudioManager.Play(dragSound);
        }

        // Saved so a rejected move of a persistent object can restore the flags it had before the
        // drag.
        this.oldAreaFlags = this.currentFlags;

        // Raises the image to depth 3 while dragging; the release puts it back to 2.
        PushToLayer(this.trickImage, this.gameObject);
    }

    /// <summary>
    /// Callback for the release event.
    /// Here we check for a success or a failure by checking the current position and the current
    /// tricket the object resides on.
    /// UIDropItem overrides this callback.
    /// </summary>
    /// <param name="surface">Surface.</param>
    protected override void OnDragDropRelease(GameObject surface)
    {
        bool success = true;

        if (this.worldObjectInstance)
        {
            // Only x and y of the offset are kept at rest, and the collider centre goes back to
            // the prefab's, so the resting collider sits where the dragged one did after its z
            // compensation.
            Vector3 co = new Vector3(LevelEditorSettings.Instance.EditorObjectPositionOffset.x, LevelEditorSettings.Instance.EditorObjectPositionOffset.y, 0);

            Vector3 p = LevelEditorWorldCamera.Instance.UIToWorldPosition(
                transform.position);

            p += co;

            worldObjectInstance.transform.position = p;

            if (this.worldObjectInstance.collider is BoxCollider)
            {
                (this.worldObjectInstance.collider as BoxCollider).center = (this.trickItem.EditorTrickPrefab.collider as BoxCollider).center;
            }
            else if (this.worldObjectInstance.collider is SphereCollider)
            {
                (this.worldObjectInstance.collider as SphereCollider).center = (this.trickItem.EditorTrickPrefab.collider as SphereCollider).center;

            }
            else if (this.worldObjectInstance.collider is CapsuleCollider)
            {
                (this.worldObjectInstance.collider as CapsuleCollider).center = (this.trickItem.EditorTrickPrefab.collider as CapsuleCollider).center;
            }
        }

        // A drag copy is accepted when it touches nothing and its flags are a non-empty subset of
        // the allowed areas. The menu's placed total is raised before cloning;
        // CloneAndConfigureTrickElement lowers it again if snapping fails.
        if (this.trickState == TrickObjectState.UI_COPY && this.collisionCount == 0 &&
            (this.trickItem.AllowedPlacementAreas & this.currentFlags) == this.currentFlags &&
            this.currentFlags != LevelEditorAreaFlag.None)
        {
            levelEditorMenu.CurrentObjectAmount[levelEditorMenu.CurrentTrickset]++;
            this.CloneAndConfigureTrickElement();
        }
        else
        {
            // A rejected persistent object goes back to its saved UI and world positions, with the
            // UI item keeping its current z, and its collision count, colours and area flags are
            // reset to their state before the drag.
            if (this.trickState == TrickObjectState.PERSISTENT_OBJECT && (this.collisionCount != 0 ||
                (this.trickItem.AllowedPlacementAreas & this.currentFlags) != this.currentFlags || this.currentFlags == LevelEditorAreaFlag.None))
            {
                Vector3 tp = this.lastPosition;
                tp.z = transform.localPosition.z; // copy exisiting z position
                this.transform.localPosition = tp;

                LevelEditorTrickItem worldTrickItem = this.worldObjectInstance.GetComponent<LevelEditorTrickItem>();
                Vector3 twp = worldTrickItem.LastPosition;

                tp.z = this.worldObjectInstance.transform.localPosition.z; // copy exisiting z position
                this.worldObjectInstance.transform.localPosition = twp;

                this.collisionCount = 0;

                if (this.worldObjectInstance)
                {
                    LevelEditorTrickItem worldAreaItem = this.worldObjectInstance.GetComponent<LevelEditorTrickItem>();
                    worldAreaItem.SetOutlineColor(Color.white);
                    if (this.arrows != null)
                    {
                        for (int i = 0; i < this.arrows.Length; i++)
                        {
                            this.arrows[i].color = new Color(1, 1, 1, 0.9f);
                        }
                    }
                }

                this.currentFlags = this.oldAreaFlags;

                success = false;
            }

            // A rejected drag copy gives its world object back to the pool, or destroys it when
            // the pool does not take it, after turning the highlight off.
            if (this.trickState == TrickObjectState.UI_COPY)
            {
                if (this.collisionCount != 0 ||
                    (this.trickItem.AllowedPlacementAreas & this.currentFlags) != this.currentFlags ||
                    this.currentFlags == LevelEditorAreaFlag.None)
                {
                    if (!GameObjectPool.ReturnToPool(this.worldObjectInstance))
                    {
                        LevelEditorTrickItem worldItem = this.worldObjectInstance.GetComponent<LevelEditorTrickItem>();
                        worldItem.HighlightMesh(false);
                        UnityEngine.Object.Destroy(this.worldObjectInstance.gameObject);
                    }

                    success = false;
                }
            }
        }

        base.OnDragDropRelease(surface);

        PushToLayer(this.trickImage, this.gameObject, false);

        // After the base release, the item is snapped, then both the UI and world positions are
        // saved as the restore points for the next drag.
        LevelEditorTrickItem wti = this.worldObjectInstance.GetComponent<LevelEditorTrickItem>();
        this.Snap();

        this.lastPosition = this.transform.localPosition;
        wti.LastPosition = this.worldObjectInstance.transform.localPosition;

        levelEditorMenu.ToggleHighlightPlacementZones(this.trickItem.AllowedPlacementAreas, false);

        // Cleared before the drop events fire, so listeners see no active drag.
        ActiveDraggedObject = null;

        // success stays true unless one of the rejection branches above cleared it.
        if (success == true)
        {
            if (onDropSuccess != null)
            {
                onDropSuccess(this.gameObject);
            }

            if (releaseSound != null)
            {
                AudioManager.Play(releaseSound);
            }
        }
        else
        {
            if (onDropFail != null)
            {
                onDropFail(this.gameObject);
            }

            if (releaseErrorSound != null)
            {
                AudioManager.Play(releaseErrorSound);
            }
        }
    }

    /// <summary>
    /// Callback for the dragdrop move event.
    /// Here we pre-check for success and a failure and rerender the item with 3d with
    /// its current textures to visualise success/failure.
    /// UIDropItem overrides this callback.
    /// </summary>
    /// <param name="delta">Delta.</param>
    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);

        if (this.worldObjectInstance)
        {
            // On the first move of a drag copy, the UI item is lifted once by InitialFingerOffset
            // in world y; offsetEnabled keeps later moves from adding it again.
            if (this.trickState == TrickObjectState.UI_COPY && this.offsetEnabled == false)
            {
                Vector3 p = this.transform.position;
                p.y += LevelEditorSettings.Instance.InitialFingerOffset;
                this.offsetEnabled = true;

                this.transform.position = p;
            }
            // The world object follows the UI item with the full position offset, as in
            // StartDragging.
            Vector3 wp = LevelEditorWorldCamera.Instance.UIToWorldPosition(
                transform.position);

            wp += LevelEditorSettings.Instance.EditorObjectPositionOffset;

            worldObjectInstance.transform.position = wp;

            LevelEditorTrickItem worldItem = worldObjectInstance.GetComponent<LevelEditorTrickItem>();
            // For surface-snapping tricks the collider is kept at world y = 50 while the object
            // follows the pointer. With the object at y = 30 and scale y = 2, center.y rises by
            // (50 - 30) * 0.5 = 10 local units, which is 20 world units. The z compensation
            // matches TranslateColliderStartDrag.
            if (worldItem.TrickMetaData.EnableSurfaceSnapping)
            {
                if (this.worldObjectInstance.collider is BoxCollider)
                {
                    Vector3 center = (this.trickItem.EditorTrickPrefab.collider as BoxCollider).center;
                    center.y += (50 - worldObjectInstance.transform.position.y) * (1f / worldObjectInstance.transform.localScale.y);
                    center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObjectInstance.transform.localScale.z);

                    (this.worldObjectInstance.collider as BoxCollider).center = center;
                }
                else if (this.worldObjectInstance.collider is SphereCollider)
                {
                    Vector3 center = (this.trickItem.EditorTrickPrefab.collider as SphereCollider).center;
                    center.y += (50 - worldObjectInstance.transform.position.y) * (1f / worldObjectInstance.transform.localScale.y);
                    center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObjectInstance.transform.localScale.z);

                    (this.worldObjectInstance.collider as SphereCollider).center = center;

                }
                else if (this.worldObjectInstance.collider is CapsuleCollider)
                {
                    Vector3 center = (this.trickItem.EditorTrickPrefab.collider as CapsuleCollider).center;
                    center.y += (50 - worldObjectInstance.transform.position.y) * (1f / worldObjectInstance.transform.localScale.y);
                    center.z -= LevelEditorSettings.Instance.EditorObjectPositionOffset.z * (1f / worldObjectInstance.transform.localScale.z);

                    (this.worldObjectInstance.collider as CapsuleCollider).center = center;
                }
            }

            // Red outline and arrows mark an invalid spot, white a valid one, using the same rules
            // as the release; the error branch is reached only when collisionCount is negative.
            if (this.collisionCount > 0 ||
            (this.trickItem.AllowedPlacementAreas & this.currentFlags) != this.currentFlags || this.currentFlags == LevelEditorAreaFlag.None)
            {
                worldItem.SetOutlineColor(Color.red);
                if (this.arrows != null)
                {
                    for (int i = 0; i < this.arrows.Length; i++)
                    {
                        this.arrows[i].color = new Color(1, 0, 0, 0.9f);
                    }
                }
            }
            else if (this.collisionCount == 0 && (this.trickItem.AllowedPlacementAreas & this.currentFlags) == this.currentFlags)
            {
                worldItem.SetOutlineColor(Color.white);
                if (this.arrows != null)
                {
                    for (int i = 0; i < this.arrows.Length; i++)
                    {
                        this.arrows[i].color = new Color(1, 1, 1, 0.9f);
                    }
                }
            }
            else
            {
                Debug.LogError("[LevelEditor] - Collision count is below 0!");
            }
        }
    }

    private void HandleLockedItemClickedEvent(GameObject go)
    {
        // The camera's ObjectCameraQueue is set to 0 while the locked dialog is open; both closing
        // callbacks below set it to 2, one of them only after the unlock-all dialog that the first
        // callback opens.
        MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.ObjectCameraQueue = 0;

        UIEditorItemLockedDialog.Instance.Show(TrickItem, delegate ()
        {
            UnlockAllEditorItemsDialogue.Instance.Show(null, null, delegate ()
            {
                MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.ObjectCameraQueue = 2;
            }
            );
        }, null, null, delegate ()
        {
            MonoBehaviourSingleton<LevelEditorWorldCamera>.Instance.ObjectCameraQueue = 2;
        }
        );
    }

    /// <summary>
    /// Snap the specified world object.
    /// </summary>
    private SnapState Snap()
    {
        // Only surface-snapping tricks are moved: the world object is forced to y = 50 and gains
        // the Water flag, then its bounds are tested against every other trick item in the active
        // editor drop zone. The UI item changed is the one the world object points to, which after
        // cloning is the clone, not necessarily this item.
        SnapState retVal = SnapState.NO_SNAP_SUPPORTED;

        LevelEditorTrickItem worldItem = this.worldObjectInstance.GetComponent<LevelEditorTrickItem>();
        if (worldItem.TrickMetaData.EnableSurfaceSnapping)
        {
            UILevelEditorDragDropItem dragItem = worldItem.TrickUIItem;
            GameObject worldObject = dragItem.WorldObjectInstance.gameObject;
            Vector3 manipulatedPosition = worldObject.transform.position;
            manipulatedPosition.y = 50;
            worldObject.transform.position = manipulatedPosition;

            dragItem.UpdateAreaFlags(LevelEditorAreaFlag.Water, true);

            Collider collider = worldObject.collider;
            bool success = false;
            LevelEditorTrickItem[] colliders = levelEditorMenu.ActiveEditorDropZone.GetComponentsInChildren<LevelEditorTrickItem>();
            for (int i = 0; i < colliders.Length; i++)
            {
                // Skips the object's own collider, which is also found among the drop zone's
                // children.
                if (colliders[i].collider != collider)
                {
                    if (collider.bounds.Intersects(colliders[i].collider.bounds) == true)
                    {
                        success = true;
                        break;
                    }
                }
            }

            if (success)
            {
                // On overlap a persistent object returns to its last world and UI positions, while
                // any other item's world object and UI item are destroyed.
                if (this.trickState == TrickObjectState.PERSISTENT_OBJECT)
                {
                    worldObject.transform.position = worldItem.LastPosition;
                    dragItem.transform.localPosition = dragItem.LastPosition;
                }
                else
                {
                    UnityEngine.Object.Destroy(worldObject);
                    UnityEngine.Object.Destroy(dragItem.gameObject);
                }
                retVal = SnapState.FAILURE;
            }
            else
            {
                // Without overlap, only x and y of the UI item follow the projected snapped point,
                // so its UI z is kept.
                Vector3 ui = dragItem.transform.position;
                Vector3 uv2d = LevelEditorWorldCamera.Instance.WorldToUIPosition(manipulatedPosition);
                ui.x = uv2d.x;
                ui.y = uv2d.y;

                dragItem.transform.position = ui;
                retVal = SnapState.SUCCESS;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Clones the and configure trick element.
    /// </summary>
    private void CloneAndConfigureTrickElement()
    {
        // The accepted drag copy is duplicated into a persistent item; the copy itself keeps its
        // UI_COPY state and still goes through the rest of OnDragDropRelease.
        GameObject go = UnityEngine.Object.Instantiate(this.gameObject) as GameObject;

        UILevelEditorDragDropItem dragItem = go.GetComponent<UILevelEditorDragDropItem>();

        if (dragItem)
        {
            dragItem.TrickItem = this.trickItem;
            dragItem.Original = this.original;

            Vector3 ucv2d = dragItem.LastPosition = go.transform.localPosition;

            Vector3 scale = go.transform.localScale;

            if (dragItem.LevelEditorMenu)
            {
                go.transform.parent = dragItem.LevelEditorMenu.ActiveUIDropZone.transform;
            }

            // Setting parent keeps the world transform and changes the local values, so the saved
            // local position and scale are applied again under the drop zone.
            go.transform.localPosition = ucv2d;
            go.transform.localScale = scale;

            if (dragItem.BoxCollider)
            {
                dragItem.BoxCollider.enabled = true;
                // The clone's own collider is enabled and sized to the trick's editor collision
                // bounds so it can be picked and dragged in the drop zone.
                dragItem.BoxCollider.size = dragItem.TrickItem.EditorCollisionBounds;
            }

            if (dragItem.DragScrollView)
            {
                // Removing the scroll view means dragging a placed item no longer scrolls the
                // grid.
                UnityEngine.Object.Destroy(dragItem.DragScrollView);
            }

            dragItem.enabled = true;
            // Placed items are dragged directly rather than copied, and clicking them selects them
            // through SetSelectedCallback.
            dragItem.cloneOnDrag = false;
            dragItem.restriction = Restriction.None;

            if (dragItem.TrickImage)
            {
                dragItem.TrickImage.enabled = false;
                PushToLayer(dragItem.TrickImage, go, false);
            }

            // The world object and its back-reference both move to the clone, so later moves,
            // snapping and release handling act on the clone.
            dragItem.WorldObjectInstance = this.WorldObjectInstance;

            LevelEditorTrickItem worldObject = this.WorldObjectInstance.GetComponent<LevelEditorTrickItem>();
            worldObject.TrickUIItem = dragItem;

            dragItem.CurrentFlags = this.currentFlags;

            SnapState state = dragItem.Snap();
            // A snapped or non-snapping clone becomes persistent and spends one from the grid
            // item's counter; a failed snap has already destroyed the clone and its world object,
            // so only the placed total is lowered again.
            if (state == SnapState.SUCCESS || state == SnapState.NO_SNAP_SUPPORTED)
            {
                dragItem.TrickState = TrickObjectState.PERSISTENT_OBJECT;
                dragItem.Original.ChangeAmount(levelEditorMenu.CurrentTrickset, -1);
            }
            else
            {
                levelEditorMenu.CurrentObjectAmount[levelEditorMenu.CurrentTrickset]--;
            }

            this.AdjustBoundary(dragItem);

            if (dragItem.WorldObjectInstance)
            {
                LevelEditorTrickItem worldDragItem = dragItem.WorldObjectInstance.GetComponent<LevelEditorTrickItem>();
                worldDragItem.SetOutlineColor(Color.white);
                if (dragItem.Arrows != null)
                {
                    for (int i = 0; i < dragItem.Arrows.Length; i++)
                    {
                        dragItem.Arrows[i].color = new Color(1, 1, 1, 0.9f);
                    }
                }
            }

            if (onDropSuccess != null)
            {
                onDropSuccess(dragItem.gameObject);
            }
        }
        else
        {
            // Reached only when the duplicate lacks this component; it is destroyed and listeners
            // get null.
            if (onDropFail != null)
            {
                onDropFail(null);
            }

            UnityEngine.Object.Destroy(go);
        }
    }

    private void PushToLayer(UISprite image, GameObject go, bool front = true)
    {
        // Front puts the image at depth 3 during a drag, back puts it at depth 2 at rest; the
        // item's box collider is re-enabled either way.
        int layerIndex = (front) ? 3 : 2;          // default wg panel
        float impactOnCollider = (front) ? 2f : .5f; // default wg panel

        image.depth = layerIndex;
        Vector3 localPos = go.transform.localPosition;
        go.transform.localPosition = localPos;

        BoxCollider coll = go.GetComponent<BoxCollider>();
        if (coll)
        {
            coll.enabled = true;
        }
    }

    private void DeactivateOtherDeleteButtons()
    {
        if (levelEditorMenu)
        {
            // Only items under the active UI drop zone are deselected; grid items elsewhere keep
            // their state.
            GameObject parent = levelEditorMenu.ActiveUIDropZone;
            UILevelEditorDragDropItem[] dragItems = parent.GetComponentsInChildren<UILevelEditorDragDropItem>();
            for (int i = 0; i < dragItems.Length; i++)
            {
                dragItems[i].SetItemSelected(false);
            }
        }
    }

    private void InitializeCounter(LevelEditorTrickMetaData item = null)
    {
        // Uses the passed item when it tests true, otherwise this item's own metadata; when
        // neither does, the counters keep their old values.
        LevelEditorTrickMetaData search = (item) ? item : this.trickItem;

        if (search)
        {
            for (int i = 0; i < this.count.Count; i++)
            {
                this.count[i] = search.MaximumAmount;
            }
        }
    }

    /// <summary>
    /// An item is greyed out and its copying disabled when its counter for the trickset is at or
    /// below 0, when it is locked, or when forceZero is set. A count of 3 on an unlocked item gives
    /// full colour and allows copying; a count of 0 greys it out and blocks new copies.
    /// </summary>
    private void CheckAmountAndToggleStatus(int trickset, bool forceZero = false)
    {
        int t = count[trickset];
        bool boolToggle = (t <= 0) || (this.trickState == TrickObjectState.LOCKED);

        if (forceZero == true)
        {
            boolToggle = true;
        }

        UISaturation[] elems = this.gameObject.GetComponentsInChildren<UISaturation>(true);
        for (int i = 0; i < elems.Length; i++)
        {
            elems[i].Saturation = (boolToggle == true) ? 0f : 1f;
        }

        if (this.lockImage)
        {
            // The lock image is kept at full colour even when the rest of the item is greyed out.
            this.lockImage.GetComponent<UISaturation>().Saturation = 1f;
        }

        this.copyingDisabled = (boolToggle == true) ? true : false;
    }
}
}
