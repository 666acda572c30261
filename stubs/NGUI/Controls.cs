// Stand-in for NGUI's controls (UIInput, UISlider, UIDragDropItem, UIDragDropContainer, UITooltip)
// and NGUITools: they hold their value and fire their delegates and messages; drag and drop moves
// and reparents the items for real; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] private string mValue = "";

    /// <summary>The typed text; a change shows on the label and fires onChange.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>Gets functionName as a message on each change (this object when not set).</summary>
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    [SerializeField] private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mValue == value) return;
            mValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
    }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;

    protected Transform mTrans;
    protected Transform mParent;
    protected bool mDragging;
    protected bool mIsClone;

    protected virtual void Awake() { mTrans = transform; }

    protected virtual void OnEnable() { }

    protected virtual void OnDragStart()
    {
        if (enabled && !mDragging) StartDragging();
    }

    /// <summary>Starts the drag of this item, or of a clone of it beside it (then the touch's current object).</summary>
    public virtual void StartDragging()
    {
        if (mDragging) return;
        if (cloneOnDrag)
        {
            GameObject clone = (GameObject)Object.Instantiate(gameObject, mTrans.parent);
            clone.transform.localPosition = mTrans.localPosition;
            clone.transform.localScale = mTrans.localScale;
            UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
            item.cloneOnDrag = false;
            item.mIsClone = true;
            item.mDragging = true;
            UICamera.currentTouch.current = clone;
            item.OnDragDropStart();
        }
        else
        {
            mDragging = true;
            UICamera.currentTouch.current = gameObject;
            OnDragDropStart();
        }
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (mDragging && enabled) OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart()
    {
        if (mTrans == null) mTrans = transform;
        mParent = mTrans.parent;
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        if (restriction == Restriction.Horizontal) delta.y = 0f;
        else if (restriction == Restriction.Vertical) delta.x = 0f;
        mTrans.localPosition += (Vector3)delta;
    }

    /// <summary>Dropped on a container: moves under it; elsewhere a clone goes away and the item returns.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        UIDragDropContainer container = surface != null ? surface.GetComponentInParent<UIDragDropContainer>() : null;
        if (container != null)
            mTrans.SetParent(container.reparentTarget != null ? container.reparentTarget : container.transform, true);
        else if (mIsClone)
            Object.Destroy(gameObject);
        else
            mTrans.SetParent(mParent, true);
    }
}

public class UITooltip : MonoBehaviour
{
    private static UITooltip mInstance;

    public UILabel text;

    /// <summary>Shows the text in the tooltip's label; null or empty hides it.</summary>
    public static void ShowText(string tooltipText)
    {
        if (mInstance == null || mInstance.text == null) return;
        mInstance.text.text = tooltipText;
        NGUITools.SetActive(mInstance.text.gameObject, !string.IsNullOrEmpty(tooltipText));
    }

    protected virtual void Awake() { mInstance = this; }

    protected virtual void OnDestroy() { if (mInstance == this) mInstance = null; }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>The camera that draws that layer: an event camera's first, then any other.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        UICamera uiCam = UICamera.FindCameraForLayer(layer);
        if (uiCam != null) return uiCam.cachedCamera;
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    /// <summary>NGUI builds the panel's draw calls here; nothing is drawn in the stand-in.</summary>
    public static void ImmediatelyCreateDrawCalls(GameObject root) { }
}
