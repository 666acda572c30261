/*
 * Base for UGUI items dragged through the event system. A drag starts only when three things hold:
 * the enclosing CanvasGroup, if any, is interactable; the item is draggable; and no other item is
 * being dragged. The item, or a spawned copy when clone is set, then moves under DragDropRoot, is
 * drawn last and joins a static list shared by all items. Ending the drag removes it from that
 * list, calls the subclass hook, raises OnEndDragging and destroys the copy. Subclasses override
 * OnDrag, OnDragStartInternal and OnStopDragInternal.
 */
using System;
using System.Collections.Generic;
using elbeRo.Extensions;
using elbeRo.General;
using UnityEngine;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI
{
    public abstract class AbstractDragDropItem : CachedMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        protected bool dragOnSurfaces = true;

        public event Action<AbstractDragDropItem, PointerEventData> OnBeginDragging;
        public event Action<AbstractDragDropItem, PointerEventData> OnEndDragging;
        public event Action<AbstractDragDropItem, PointerEventData> OnDragging;

        [SerializeField] protected bool clone;

        protected bool isDragging;
        protected bool isDraggable = true;

        protected Transform parent;


        /// <summary>
        /// Shared by every item. IsAnyDrag reads it so that only one drag runs at a time.
        /// </summary>
        private static List<AbstractDragDropItem> draggedItems = new List<AbstractDragDropItem>();

        private CanvasGroup cachedCanvasGroup;


        public bool IsDragging
        {
            get { return isDragging; }
        }

        public static bool IsAnyDrag
        {
            get { return DraggedItems.Count > 0; }
        }

        public bool IsDraggable
        {
            get { return isDraggable; }
            set
            {
                // Turning dragging off during a drag ends that drag first, with null event data.
                // isDraggable is assigned only afterwards because OnEndDrag does nothing once
                // isDraggable is false.
                if (value == false)
                {
                    if (isDraggable != value)
                    {
                        if (IsDragging)
                        {
                            OnEndDrag(null);
                        }
                    }
                }
                isDraggable = value;
            }
        }

        public static List<AbstractDragDropItem> DraggedItems
        {
            get { return draggedItems; }
        }

        public bool Interactable
        {
            get
            {
                // The lookup repeats on each read while no CanvasGroup is found. With no
                // CanvasGroup, the item counts as interactable.
                if (!cachedCanvasGroup)
                {
                    cachedCanvasGroup = GetComponentInParent<CanvasGroup>();
                }

                return cachedCanvasGroup == null || cachedCanvasGroup.interactable;
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (Interactable)
            {
                if (isDraggable)
                {
                    if (!IsAnyDrag)
                    {
                        if (clone)
                        {
                            // The copy gets the original's serialized fields, including clone, so
                            // its own OnEndDrag destroys it. pointerDrag is redirected so the
                            // event system sends the remaining drag events to the copy. The
                            // original stays where it is and never enters the dragging state.
                            var cloned = (GameObject) Instantiate(cachedGameObject, cachedTransform.position, cachedTransform.rotation);
                            cloned.transform.SetParent(cachedTransform.parent);
                            var item = cloned.GetComponent<AbstractDragDropItem>();
                            eventData.pointerDrag = cloned;
                            item.OnDragStartInternal(eventData);
                        }
                        else
                        {
                            OnDragStartInternal(eventData);
                        }
                    }
                }
            }
        }

        public virtual void OnDrag(PointerEventData data)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (isDraggable)
            {
                if (isDragging)
                {
                    isDragging = false;
                    if (DraggedItems.Contains(this))
                    {
                        DraggedItems.Remove(this);
                    }

                    OnStopDragInternal(eventData);
                    FireOnEndDrag(this, eventData);

                    if (clone)
                    {
                        cachedGameObject.Destroy();
                    }
                }
            }
        }

        protected virtual void OnDragInternal(PointerEventData eventData = null)
        {
        }

        protected virtual void OnDragStartInternal(PointerEventData data)
        {
            isDragging = true;

            // The previous parent is saved in parent before reparenting. SetParent with false
            // keeps local position, rotation and scale rather than world placement, and
            // SetAsLastSibling draws the item above its new siblings.
            parent = cachedTransform.parent;
            if (DragDropRoot.Instance)
            {
                cachedTransform.SetParent(DragDropRoot.Instance.cachedTransform, false);
            }
            cachedTransform.SetAsLastSibling();

            if (!DraggedItems.Contains(this))
            {
                DraggedItems.Add(this);
            }

            FireOnBeginDragging(this, data);

            // Calls OnDrag once with the start event, so an override can place the item at the
            // pointer at once.
            OnDrag(data);
        }

        protected virtual void OnStopDragInternal(PointerEventData eventData)
        {
        }

        protected void FireOnDragging(AbstractDragDropItem instance, PointerEventData data)
        {
            if (OnDragging != null)
            {
                OnDragging(instance, data);
            }
        }

        protected void FireOnBeginDragging(AbstractDragDropItem instance, PointerEventData data)
        {
            if (OnBeginDragging != null)
            {
                OnBeginDragging(instance, data);
            }
        }

        protected void FireOnEndDrag(AbstractDragDropItem instance, PointerEventData data)
        {
            if (OnEndDragging != null)
            {
                OnEndDragging(instance, data);
            }
        }
    }
}
