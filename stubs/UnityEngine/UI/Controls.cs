// Stand-in for UnityEngine.UI's controls and layout (Selectable, Button, InputField, ScrollRect, LayoutGroup,
// LayoutElement, LayoutRebuilder): they hold their values and react to the pointer events they are sent;
// a layout is recalculated at once when it is marked for rebuild.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        /// <summary>Interactable, and not inside a CanvasGroup that is not.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    /// <summary>Holds the typed text and shows it in its text component.</summary>
    public class InputField : Selectable
    {
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private string m_Text = string.Empty;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

        public string text
        {
            get { return m_Text; }
            // Only stores and shows the text here; Unity's setter also applies the content type,
            // character limit and validation, and raises onValueChanged.
            set { m_Text = value ?? string.Empty; if (m_TextComponent != null) m_TextComponent.text = m_Text; }
        }
    }

    /// <summary>Dragging moves the content on the enabled axes; normalized positions come from the content's
    /// rect against the viewport's (the content is expected to be a child of the viewport).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        private bool dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        /// <summary>
        /// Only stored in this stub: dragging never sets it, unlike Unity, which tracks it to give
        /// the content inertia after a drag.
        /// </summary>
        public Vector2 velocity { get; set; }

        private RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { dragging = IsActive(); }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || m_Content == null) return;
            Vector2 delta = eventData.delta;
            if (!m_Horizontal) delta.x = 0f;
            if (!m_Vertical) delta.y = 0f;
            // Content moves by the raw pointer delta with no elasticity, clamping or inertia;
            // Unity converts the pointer into the viewport's local space and applies its movement
            // type.
            m_Content.anchoredPosition += delta;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        public virtual void OnScroll(PointerEventData eventData)
        {
            if (m_Content == null) return;
            Vector2 delta = eventData.scrollDelta;
            if (!m_Horizontal) delta.x = 0f;
            if (!m_Vertical) delta.y = 0f;
            // Unity scales the scroll delta by scrollSensitivity; here it is added just as it
            // comes in.
            m_Content.anchoredPosition += delta;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        /// <summary>The content's min and max corner in the viewport's space.</summary>
        private void ContentBounds(out Vector2 min, out Vector2 max)
        {
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in corners)
            {
                Vector3 p = ViewRect.InverseTransformPoint(corner);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
        }

        private float GetNormalized(int axis)
        {
            if (m_Content == null || ViewRect == null) return 0f;
            Vector2 min, max;
            ContentBounds(out min, out max);
            Rect view = ViewRect.rect;
            float range = (max[axis] - min[axis]) - view.size[axis];
            if (range <= 0f) return view.min[axis] > min[axis] ? 1f : 0f;
            return (view.min[axis] - min[axis]) / range;
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null || ViewRect == null) return;
            Vector2 min, max;
            ContentBounds(out min, out max);
            Rect view = ViewRect.rect;
            float range = (max[axis] - min[axis]) - view.size[axis];
            float offset = (view.min[axis] - value * range) - min[axis];
            Vector3 local = m_Content.localPosition;
            local[axis] += offset;
            m_Content.localPosition = local;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected DrivenRectTransformTracker m_Tracker;

        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Collects the active children that take part in the layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                LayoutElement element = rect.GetComponent<LayoutElement>();
                if (element == null || !element.ignoreLayout) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { m_Tracker.Clear(); base.OnDisable(); }

        protected void SetDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the groups on this rect at once (Unity waits for the end of the frame).</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            // Only groups on this very rect are laid out; Unity walks up to the topmost layout
            // root and rebuilds the child layout elements and controllers too.
            foreach (LayoutGroup group in rect.GetComponents<LayoutGroup>())
            {
                if (!group.isActiveAndEnabled) continue;
                group.CalculateLayoutInputHorizontal();
                group.SetLayoutHorizontal();
                group.CalculateLayoutInputVertical();
                group.SetLayoutVertical();
            }
        }
    }
}
