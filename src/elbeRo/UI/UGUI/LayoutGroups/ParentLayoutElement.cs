/*
 * A LayoutElement that can report another RectTransform's sizeDelta as its preferred height or
 * width. The normal stored values apply whenever the matching flag is off or no target is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI.LayoutGroups
{
	public class ParentLayoutElement : LayoutElement
	{
		[SerializeField]
		private bool screenHeight;

		[SerializeField]
		private bool screenWidth;

		[SerializeField]
		private RectTransform target;

		public override float preferredHeight
		{
			get
			{
				return screenHeight && target ? target.sizeDelta.y : base.preferredHeight;
			}

			set
			{
				base.preferredHeight = value;
			}
		}

		public override float preferredWidth
		{
			get
			{
				return screenWidth && target ? target.sizeDelta.x : base.preferredWidth;
			}

			set
			{
				base.preferredWidth = value;
			}
		}
	}
}
