using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.Legacy
{
    /// <summary>
    /// Base of the scrolling item grids. On enable it fills the grid (FillGrid), collects the
    /// items (InitItems) and then runs PostInit, where subclasses scroll to the item to show.
    /// The UIGrid sits on the same object; the scroll view is the one above it.
    /// </summary>
    public abstract class UIGridExtended : UIBase
    {
        [SerializeField]
        protected UIScrollView scrollView;

        /// <summary>
        /// Subclasses turn this off to keep the scroll position on the next PostInit.
        /// </summary>
        protected bool useScrollTo = true;

        private UIGrid grid;

        public UIGrid Grid
        {
            get
            {
                if (!grid)
                {
                    grid = GetComponent<UIGrid>();
                }
                return grid;
            }
        }

        /// <summary>
        /// The items in grid order; each one's Index is its place here.
        /// </summary>
        public List<UIGridItem> Items { get; private set; } = new List<UIGridItem>();

        public UIGridItem CurrentItem { get; set; }

        protected override void Awake()
        {
            base.Awake();
            if (!scrollView)
            {
                scrollView = GetComponentInParent<UIScrollView>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            FillGrid();
            InitItems();
            PostInit();
        }

        protected override void OnDisable()
        {
            StopAllMovement();
            base.OnDisable();
        }

        public virtual void FillGrid()
        {
        }

        public virtual void ClearGrid()
        {
            Items.Clear();
            CurrentItem = null;
        }

        protected virtual void PostInit()
        {
        }

        /// <summary>
        /// Collects the active items in grid order, numbers them and refreshes each.
        /// </summary>
        public void InitItems()
        {
            Items.Clear();
            if (Grid)
            {
                Grid.Reposition();
                foreach (Transform child in Grid.GetChildList())
                {
                    UIGridItem item = child.GetComponent<UIGridItem>();
                    if (item)
                    {
                        Items.Add(item);
                    }
                }
            }
            else
            {
                Items.AddRange(GetComponentsInChildren<UIGridItem>());
            }

            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Index = i;
                Items[i].Grid = this;
                Items[i].UpdateData();
            }
        }

        public virtual void UpdateData()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].UpdateData();
            }
        }

        /// <summary>
        /// Stops the scroll view's spring and momentum.
        /// </summary>
        public void StopAllMovement()
        {
            if (scrollView)
            {
                scrollView.DisableSpring();
                scrollView.currentMomentum = Vector3.zero;
            }
        }

        internal virtual void ScrollTo(int index, bool tween = false, Action<UIGridItem> onCompleteScroll = null)
        {
            if (index >= 0 && index < Items.Count)
            {
                ScrollTo(Items[index], tween, onCompleteScroll);
            }
        }

        public void ScrollTo(UIGridItem item, Action<UIGridItem> onCompleteScroll)
        {
            ScrollTo(item, true, onCompleteScroll);
        }

        /// <summary>
        /// Moves the scroll view so that the item comes to the view's centre, along the view's
        /// scroll axis; with tween it springs there and calls onCompleteScroll on arrival.
        /// The item becomes CurrentItem.
        /// </summary>
        public void ScrollTo(UIGridItem item, bool tween = false, Action<UIGridItem> onCompleteScroll = null)
        {
            if (!item)
            {
                return;
            }

            CurrentItem = item;
            if (!scrollView)
            {
                if (onCompleteScroll != null)
                {
                    onCompleteScroll(item);
                }
                return;
            }

            Transform view = scrollView.transform;
            Vector3 target = -Vector3.Scale(view.InverseTransformPoint(item.cachedTransform.position), view.localScale);
            if (scrollView.movement == UIScrollView.Movement.Horizontal)
            {
                target.y = view.localPosition.y;
            }
            else if (scrollView.movement == UIScrollView.Movement.Vertical)
            {
                target.x = view.localPosition.x;
            }
            target.z = view.localPosition.z;

            StopAllMovement();
            if (tween)
            {
                SpringPanel.Begin(scrollView.gameObject, target, 8f).onFinished = delegate {
                    if (onCompleteScroll != null)
                    {
                        onCompleteScroll(item);
                    }
                };
            }
            else
            {
                view.localPosition = target;
                if (onCompleteScroll != null)
                {
                    onCompleteScroll(item);
                }
            }
        }
    }
}
