/*
 * When a drag ends, it finds the active child of the ScrollRect's content chosen by
 * GetClosestTransform and tweens the scroll position to that child. It then raises OnSnapped with
 * the child.
 */
using System;
using System.Collections.Generic;
using elbeRo.Annotations;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI.Components
{
    [AddComponentMenu("elbeRo/UI/UGUI/UGUI: SnapScroll")]
    public class ScrollSnap : CachedMonoBehaviour, IEndDragHandler
    {
        [SerializeField] private float snapTime = 0.3f;

        public event Action<Transform> OnSnapped = delegate { };

        private ScrollRect cachedScrollRect;

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            cachedScrollRect = GetComponent<ScrollRect>();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            using (var activeChilds = CachedList<RectTransform>.Get())
            {
                cachedScrollRect.content.GetActivateChilds(activeChilds);
                var closestItem = cachedScrollRect.GetClosestTransform(activeChilds);
                Snap(activeChilds, closestItem);
            }
        }

        public void Snap(IList<RectTransform> activeChilds, RectTransform child)
        {
            var index = activeChilds.IndexOf(child);
            // Children map evenly onto the normalized range 0 to 1: with five children, index 2
            // gives 0.5. One child or none gives 0.
            var fraction = activeChilds.Count <= 1 ? 0f : index * 1.0f / (activeChilds.Count - 1);

            // Stops a snap that is still running, so two tweens never drive the position at once.
            Go.killAllTweensWithTarget(cachedScrollRect);
            // Horizontal wins when both axes scroll. Vertical uses 1 - fraction because a vertical
            // normalized position of 1 is the top, so the first child maps to the top.
            Go.to(cachedScrollRect, snapTime, new GoTweenConfig()
                .floatProp(cachedScrollRect.horizontal ? "horizontalNormalizedPosition" : "verticalNormalizedPosition",
                    cachedScrollRect.horizontal ? fraction : 1f - fraction, false)
                .onIterationEnd(t => OnSnapped(child)));
        }
    }
}
