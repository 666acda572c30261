/*
 * Places a layout group's active children evenly around a circle or ellipse. Positions are
 * recomputed on enable and whenever Unity asks for horizontal or vertical layout input. The
 * SetLayout passes are empty because positions are already written during that calculation. Each
 * child is centred by its anchors and pivot, and those properties are driven so the editor cannot
 * change them.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using elbeRo.General;
using elbeRo.Attributes;

namespace elbeRo.UI.UGUI.LayoutGroups
{
	public class RadialLayout : LayoutGroup
	{
		[SerializeField]
		private bool envelopeInParent;

		[SerializeField]
		[Range(0, 360)]
		private float startAngle = 0.0f;

		[SerializeField]
		[HideIf("envelopeInParent", true)]
		private float radius = 1.0f;

		[SerializeField]
		[MinMaxRange(0.0f, 360.0f)]
		private MinMaxFloat angleRange = new MinMaxFloat(0.0f, 360.0f);

		protected override void OnEnable()
		{
			base.OnEnable();
			CalculateRadialLayout();
		}

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}

		public override void CalculateLayoutInputVertical()
		{
			CalculateRadialLayout();
		}

		public override void CalculateLayoutInputHorizontal()
		{
			CalculateRadialLayout();
		}

		private void CalculateRadialLayout()
		{
			// Clearing the tracker first releases children driven by the previous pass, including
			// any that have since been removed or excluded.
			m_Tracker.Clear();

			if(transform.childCount <= 0)
			{
				return;
			}

			List<RectTransform> activeChildren = new List<RectTransform>();

			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform child = rectTransform.GetChild(i) as RectTransform;

				if (child != null && child.gameObject.activeInHierarchy)
				{
					LayoutElement layoutElement = child.GetComponent<LayoutElement>();

					// Null layout elements or layout elements that aren't set to ignore layout
					if (layoutElement == null || !layoutElement.ignoreLayout)
					{
						activeChildren.Add(child);
					}
				}
			}

			// The width of the range is split into equal steps that start at startAngle;
			// angleRange.min itself is not added. Example: 4 children with range 0–360 give steps
			// of 90°, so children sit at 0, 90, 180 and 270 degrees. With no qualifying children
			// the loop below does not run.
			float angleDelta = (angleRange.max - angleRange.min) / activeChildren.Count;
			float angle = startAngle;

			for(int i = 0; i < activeChildren.Count; i++)
			{
				RectTransform child = activeChildren[i];

				if(child == null)
				{
					continue;
				}

				// Adding the elements to the tracker stops the user from modifiying their positions via the editor.
				m_Tracker.Add(this, child,
					DrivenTransformProperties.Anchors |
					DrivenTransformProperties.AnchoredPosition |
					DrivenTransformProperties.Pivot
				);

				// Sine for x and cosine for y put 0° at the top, with angles increasing clockwise.
				// For example, 90° gives (1, 0), the right-hand side.
				Vector3 circumfrencePosition = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0);

				if(envelopeInParent)
				{
					// Scaling by half the parent's width and height stretches the circle into an
					// ellipse that touches the parent's edges, and radius is ignored.
					circumfrencePosition.Scale(new Vector2(rectTransform.rect.width * 0.5f, rectTransform.rect.height * 0.5f));
				}
				else
				{
					circumfrencePosition *= radius;
				}

				child.localPosition = circumfrencePosition;
				child.pivot = child.anchorMax = child.anchorMin = Vector2.one * 0.5f;

				angle += angleDelta;
			}
		}
	}
}
