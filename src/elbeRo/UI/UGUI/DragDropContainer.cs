/*
 * Drop target that asks IsAcceptingDrop about the dragged object and, if it accepts, passes the
 * object to AcceptDrop. By default it accepts everything and reparents it under this object,
 * keeping its world position. Subclasses override both hooks.
 */
using elbeRo.General;
using UnityEngine;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI
{
    [AddComponentMenu("elbeRo/UI/UGUI/UGUI: Drag Drop Container")]
    public class DragDropContainer : CachedMonoBehaviour, IDropHandler
    {
        void IDropHandler.OnDrop(PointerEventData eventData)
        {
            if (IsAcceptingDrop(eventData.pointerDrag))
            {
                AcceptDrop(eventData.pointerDrag);
            }
        }

        protected virtual bool IsAcceptingDrop(GameObject dragDropItem)
        {
            return true;
        }
        
        protected virtual void AcceptDrop(GameObject dragDropItem)
        {
            dragDropItem.transform.SetParent(cachedTransform);
        }
    }
}
