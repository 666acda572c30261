// Stand-in for NGUI's layout and scrolling (UIWidgetContainer, UIGrid, UITable, UIScrollView,
// UIDragScrollView, SpringPanel, UICenterOnChild, UIDragObject, UIAnchor, UIRoot): grids and tables
// place their active children for real, scroll views and springs move their transforms over the
// frame loop; nothing is drawn or clipped.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
    /// <summary>Lays the children out again (grids and tables place them).</summary>
    public virtual void Reposition() { }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public System.Comparison<Transform> onCustomSort;

    public void SetCustomSortMethod(System.Comparison<Transform> sortMethod)
    {
        onCustomSort = sortMethod;
        sorting = Sorting.Custom;
    }

    /// <summary>The children to place (the active ones when hideInactive), in sort order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    /// <summary>Places the children cell by cell, maxPerLine to a line (0: one line).</summary>
    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 pos = list[i].localPosition;
            if (arrangement == Arrangement.Horizontal) { pos.x = cellWidth * along; pos.y = -cellHeight * across; }
            else { pos.x = cellWidth * across; pos.y = -cellHeight * along; }
            list[i].localPosition = pos;
        }
    }

    protected virtual void Update() { if (repositionNow) Reposition(); }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;

    /// <summary>Places the active children in rows of `columns` (0: one row), each cell as wide and
    /// high as the largest widget in its column and row.</summary>
    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(list.Count + cols - 1) / cols];
        for (int i = 0; i < list.Count; i++)
        {
            UIWidget w = list[i].GetComponent<UIWidget>();
            if (w == null) continue;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], w.width);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], w.height);
        }
        float y = -padding.y;
        for (int row = 0; row < rowHeight.Length; row++)
        {
            float x = padding.x;
            for (int col = 0; col < cols && row * cols + col < list.Count; col++)
            {
                Transform t = list[row * cols + col];
                t.localPosition = new Vector3(x, y, t.localPosition.z);
                x += colWidth[col] + padding.x * 2f;
            }
            y -= rowHeight[row] + padding.y * 2f;
        }
    }

    protected virtual void Update() { if (repositionNow) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public float momentumAmount = 35f;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public Vector3 currentMomentum = Vector3.zero;

    private bool mPressed;
    private bool mDragStarted;

    public bool isDragging { get { return mPressed && mDragStarted; } }

    /// <summary>A press on one of its items starts or ends a drag.</summary>
    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed) { DisableSpring(); currentMomentum = Vector3.zero; }
        else if (mDragStarted)
        {
            mDragStarted = false;
            if (onDragFinished != null) onDragFinished();
        }
    }

    /// <summary>Moves the view by the drag delta along its movement axis; the rest carries on as momentum.</summary>
    public void Drag(Vector2 delta)
    {
        if (!mPressed) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector3 offset = delta;
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        MoveRelative(offset);
        currentMomentum = Vector3.Lerp(currentMomentum, offset * (0.01f * momentumAmount), 0.67f);
    }

    public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    protected virtual void LateUpdate()
    {
        if (mPressed || currentMomentum.sqrMagnitude < 0.0001f) return;
        MoveRelative(currentMomentum);
        currentMomentum *= Mathf.Exp(-9f * Time.unscaledDeltaTime);
        if (onMomentumMove != null) onMomentumMove();
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }

    void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(delta); }
}

public class UIDragObject : MonoBehaviour
{
    public Transform target;

    void OnDrag(Vector2 delta)
    {
        if (enabled && target != null) target.localPosition += (Vector3)delta;
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Springs the object's local position to pos (the spring added if missing).</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected virtual void Update()
    {
        Transform t = transform;
        Vector3 pos = Vector3.Lerp(t.localPosition, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
        if ((pos - target).sqrMagnitude < 0.01f)
        {
            pos = target;
            enabled = false;
        }
        t.localPosition = pos;
        if (!enabled && onFinished != null)
        {
            OnFinished finished = onFinished;
            onFinished = null;
            finished();
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    /// <summary>Springs the scroll view above so the target comes to its parent's origin.</summary>
    public void CenterOn(Transform target)
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view == null || target == null) return;
        Transform vt = view.transform;
        Vector3 offset = Vector3.Scale(vt.InverseTransformPoint(target.position), vt.localScale);
        centeredObject = target.gameObject;
        view.currentMomentum = Vector3.zero;
        SpringPanel.Begin(view.gameObject, -offset, springStrength).onFinished = onFinished;
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public Side side = Side.Center;
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    /// <summary>The height the UI is laid out for, whatever the screen.</summary>
    public int activeHeight { get { return manualHeight; } }

    /// <summary>UI units per screen pixel under the root of that object (1 without a root).</summary>
    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = go != null ? go.GetComponentInParent<UIRoot>() : null;
        return root != null && Screen.height > 0 ? (float)root.activeHeight / Screen.height : 1f;
    }

    /// <summary>Sends the message to every active object under every root.</summary>
    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot root in list.ToArray())
            if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void Awake() { list.Add(this); }

    protected virtual void OnDestroy() { list.Remove(this); }
}
