/*
 * Lets a UGUI element be dragged through the EventSystem's begin-drag, drag and end-drag
 * callbacks. A drag starts only when the item is draggable and the static list shared by all items
 * is empty, so one item drags at a time. On start, the item is lifted out of its parent onto the
 * DragDropRoot or its Canvas and follows the pointer on a plane. When clone is set, a fresh copy
 * is made and lifted instead. On release the item goes back to its old parent unless it was
 * dropped over a DragDropContainer, and a copy is destroyed.
 */
namespace elbeRo.UI.UGUI {
	using elbeRo.General;
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using elbeRo.Singleton;
	using elbeRo.Extensions;

	[AddComponentMenu("elbeRo/UI/UGUI/UGUI: Drag Drop Item")]
	public class DragDropItem : CachedMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		[SerializeField]
		private bool dragOnSurfaces = true;
		[SerializeField]
		private bool clone = false;
		private bool isDraggable = true;
		private bool isDragging = false;
		/// <summary>
		/// Shared by every item; while it is non-empty no other drag can begin.
		/// </summary>
		protected static List<DragDropItem> draggedItems = new List<DragDropItem>();
		/// <summary>
		/// The parent from before the drag, restored when the drop misses every container.
		/// </summary>
		protected Transform parent;
		private RectTransform draggingPlane;
		protected Graphic graphic;

		public event System.Action<DragDropItem, PointerEventData> OnBeginDragging;
		public event System.Action<DragDropItem, PointerEventData> OnEndDragging;
		public event System.Action<DragDropItem, PointerEventData> OnDragging;

		public bool IsDragging {
			get {
				return isDragging;
			}
		}

		public static bool IsAnyDrag {
			get {
				return draggedItems.Count > 0;
			}
		}

		public bool IsDraggable {
			get {
				return isDraggable;
			}

			set {
				// OnEndDrag runs while isDraggable is still true, because it returns early
				// otherwise. It gets null, so the item goes back to its old parent.
				if(!value && isDraggable != value && IsDragging) {
					// End drag
					OnEndDrag(null);
				}

				isDraggable = value;
			}
		}

		protected override void Awake() {
			base.Awake();
			graphic = GetComponent<Graphic>();
		}

		public void OnBeginDrag(PointerEventData eventData) {
			if(!isDraggable || IsAnyDrag) {
				return;
			}

			if(clone) {
				// Clone
				var instance = Instantiate(cachedGameObject, cachedTransform.position, cachedTransform.rotation);
				instance.transform.SetParent(cachedTransform.parent);

				var dragItem = instance.GetComponent<DragDropItem>();
				// Redirecting pointerDrag makes the EventSystem send the later drag and end-drag
				// events to the copy, which is the one that moves; the original stays in place.
				eventData.pointerDrag = instance;
				dragItem.OnDragStartInternal(eventData);
			} else {
				OnDragStartInternal(eventData);
			}
		}

		public void OnDrag(PointerEventData data) {
			if(!isDraggable || !isDragging) {
				return;
			}

			// With dragOnSurfaces the plane follows whatever RectTransform the pointer is over.
			// The item itself is not hit, since its raycast target was turned off.
			if(dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null) {
				draggingPlane = data.pointerEnter.transform as RectTransform;
			}

			RectTransform rectTransform = GetComponent<RectTransform>();
			Vector3 globalMousePos;
			// If the screen point misses the plane, the item keeps its last pose.
			if(RectTransformUtility.ScreenPointToWorldPointInRectangle(draggingPlane, data.position, data.pressEventCamera, out globalMousePos)) {
				rectTransform.position = globalMousePos;
				rectTransform.rotation = draggingPlane.rotation;
			}

			if(OnDragging != null) {
				OnDragging(this, data);
			}

			OnDragInternal(data);
		}

		public void OnEndDrag(PointerEventData eventData) {
			if(!isDraggable || !isDragging) {
				return;
			}

			isDragging = false;

			if(draggedItems.Contains(this)) {
				draggedItems.Remove(this);
			}

			OnStopDragInternal(eventData);

			if(graphic) {
				graphic.raycastTarget = true; // turn on the raycast target
			}

			if(OnEndDragging != null) {
				OnEndDragging(this, eventData);
			}

			// OnEndDragging listeners still see the copy before it is destroyed.
			if(clone) {
				cachedGameObject.Destroy();
			}
		}

		protected virtual void OnDragInternal(PointerEventData eventData = null) { }

		protected virtual void OnDragStartInternal(PointerEventData data) {
			var canvas = GetComponentInParent<Canvas>();
			if(canvas == null)
				return;

			// start Dragging
			if(graphic) {
				graphic.raycastTarget = false; // turn off the raycast target or else our scans will hit this item instead of what is underneath
			}
			isDragging = true;
			parent = cachedTransform.parent;

			if(DragDropRoot.Instance) {
				cachedTransform.SetParent(DragDropRoot.Instance.cachedTransform, false);
			} else {
				cachedTransform.SetParent(canvas.transform, false);
			}
			// Last sibling, so it draws over everything else under its new parent.
			cachedTransform.SetAsLastSibling();


			if(dragOnSurfaces) {
				draggingPlane = transform as RectTransform;
			} else {
				draggingPlane = canvas.transform as RectTransform;
			}

			if(!draggedItems.Contains(this)) {
				draggedItems.Add(this);
			}

			if(OnBeginDragging != null) {
				OnBeginDragging(this, data);
			}

			// Places the item under the pointer at once instead of waiting for the first drag
			// event.
			OnDrag(data);
		}

		protected virtual void OnStopDragInternal(PointerEventData eventData) {
			// With null eventData, as from the IsDraggable setter, no container is found and the
			// item returns to its old parent.
			var dropzoneGo = eventData?.hovered.Find(go => go.GetComponent<DragDropContainer>());
			if(!dropzoneGo) {
				// Not dropped over a container: reset our parent
				cachedTransform.SetParent(parent);
			}

			if(parent) {
				var layoutGroup = parent.GetComponentInParent<LayoutGroup>();
				if(layoutGroup) {
					LayoutRebuilder.MarkLayoutForRebuild(layoutGroup.GetComponent<RectTransform>());
				}
			}
		}
	}
}
