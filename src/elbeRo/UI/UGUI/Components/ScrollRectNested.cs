/*
 * A ScrollRect that passes drags it cannot use to an outer ScrollRect. At the start of each drag
 * it uses the first movement to decide whether it or the parent handles the gesture. That choice
 * holds for every drag event until the drag ends, when it is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI.Components
{
    public class ScrollRectNested : ScrollRect
    {
        [SerializeField] private ScrollRect parentScrollRect;

        private bool routeToParent;

        protected override void Awake()
        {
            base.Awake();
            if (parentScrollRect == null)
            {
                // The search starts at the parent transform, because GetComponentInParent also
                // searches the object it is called on and would find this component itself.
                parentScrollRect = transform.parent != null ? transform.parent.GetComponentInParent<ScrollRect>() : null;
            }
        }

        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // The parent is prepared as well, because the drag may be routed to it after this
            // call.
            if (parentScrollRect != null)
            {
                parentScrollRect.OnInitializePotentialDrag(eventData);
            }
            base.OnInitializePotentialDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (routeToParent)
            {
                // When a drag is routed but there is no parent, the drag is dropped.
                if (parentScrollRect != null)
                {
                    parentScrollRect.OnDrag(eventData);
                }
            }
            else
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // A drag mostly along an axis this rect does not scroll goes to the parent. On a
            // vertical-only list a first delta of (12,3) is routed and (3,12) is not. Equal
            // components stay here, and a rect that scrolls both ways never routes.
            if (!horizontal && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
                routeToParent = true;
            else if (!vertical && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
                routeToParent = true;
            else
                routeToParent = false;

            if (routeToParent)
            {
                if (parentScrollRect != null)
                {
                    parentScrollRect.OnBeginDrag(eventData);
                }
            }
            else
            {
                base.OnBeginDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (routeToParent)
            {
                if (parentScrollRect != null)
                {
                    parentScrollRect.OnEndDrag(eventData);
                }
            }
            else
            {
                base.OnEndDrag(eventData);
            }
            routeToParent = false;
        }
    }
}
