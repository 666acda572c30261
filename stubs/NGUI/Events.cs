// Stand-in for NGUI's event side (UICamera, UIEventListener, UIButton, EventDelegate): the host's
// click (UnityEngine.EngineInput.Click sends "OnClick" to the object) reaches these components'
// OnClick message methods, which fire their delegates; UICamera holds the current touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    /// <summary>One pointer: where it is, what it moved by and the object it is on.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    public static List<UICamera> list = new List<UICamera>();

    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static Camera currentCamera;
    public static GameObject hoveredObject;

    /// <summary>The camera of the first event camera, else the main camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i] != null) return list[i].cachedCamera;
            return Camera.main;
        }
    }

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

    /// <summary>The event camera whose camera draws that layer.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        for (int i = 0; i < list.Count; i++)
        {
            Camera cam = list[i] != null ? list[i].cachedCamera : null;
            if (cam != null && (cam.cullingMask & mask) != 0) return list[i];
        }
        return null;
    }

    /// <summary>Makes the object the current touch's target, at its screen position (the stand-in's
    /// touches come from host clicks).</summary>
    public static void Touch(GameObject go)
    {
        currentTouch.current = go;
        currentTouch.pressed = go;
        if (currentCamera == null) currentCamera = mainCamera;
        if (currentCamera != null && go != null) currentTouch.pos = currentCamera.WorldToScreenPoint(go.transform.position);
    }

    protected virtual void OnEnable() { list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public VoidDelegate onDragEnd;

    /// <summary>The listener on that object, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick()
    {
        UICamera.Touch(gameObject);
        if (onClick != null) onClick(gameObject);
    }

    void OnHover(bool isOver)
    {
        UICamera.hoveredObject = isOver ? gameObject : null;
        if (onHover != null) onHover(gameObject, isOver);
    }

    void OnPress(bool isPressed)
    {
        UICamera.Touch(gameObject);
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }

    void OnDrag(Vector2 delta)
    {
        UICamera.currentTouch.delta = delta;
        if (onDrag != null) onDrag(gameObject, delta);
    }

    void OnDragOver() { if (onDragOver != null) onDragOver(gameObject); }

    void OnDragOut() { if (onDragOut != null) onDragOut(gameObject); }

    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
}

/// <summary>A callback kept in a list of a component (a button's onClick, an input's onSubmit); one set in a
/// scene names a component's method, and a copy of the object (Instantiate) calls its own component's.</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    private readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (callback != null) callback();
        else if (target != null) target.SendMessage(methodName);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>Enabled and its collider (if any) on.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        UICamera.Touch(gameObject);
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
