/*
 * Recolours every vertex of a UI graphic's mesh by combining its colour with a fixed colour in one
 * of five modes. When ignoreParent is off and the nearest ColorEffect on an ancestor is enabled,
 * the colour is first combined with that ancestor's own resulting colour in the ancestor's mode,
 * so effects nest down the hierarchy. The ancestor lookup is cached and redone only after the
 * parent changes or SetDirty is called.
 */
namespace elbeRo.UI.UGUI.Effects {
	using UnityEngine;
	using UnityEngine.UI;

	using System.Collections.Generic;

	using elbeRo.Attributes;
	using elbeRo.Extensions;

	[AddComponentMenu("elbeRo/UI/UGUI/Effects/Effect: Color Effect")]
	public class ColorEffect : BaseMeshEffect {
		ColorEffect parentEffect;

		[SerializeField]
		[HideInInspector]
		bool ignoreParent = true;
		[SerializeField]
		Color32 color = new Color32(255, 255, 255, 255);
		[SerializeField]
		Mode mode = Mode.Multiply;

		bool parentDirty = true;

		List<UIVertex> uiVertices;

		public Color32 Color {
			get {
				return !ignoreParent && ParentEffect && ParentEffect.enabled ? ShadeColor(ParentEffect.Color, color, ParentEffect.mode) : color;
			}
		}

		protected ColorEffect ParentEffect {
			get {
				if(parentDirty) {
					parentDirty = false;
					// The search starts at the parent, so this object's own effect is never found
					// as its parent.
					parentEffect = !transform.parent ? null : transform.parent.GetComponentInParent<ColorEffect>();
				}
				return parentEffect;
			}
		}

		protected override void OnTransformParentChanged() {
			parentDirty = true;
			OnBeforeTransformParentChanged();
		}

		public void SetDirty() {
			parentDirty = true;
		}

		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive()) {
				return;
			}

			if(IsActive()) {
				if(uiVertices == null) { uiVertices = new List<UIVertex>(); }

				uiVertices.Clear();

				// The triangle stream holds six vertices per quad, and rebuilding from it replaces
				// the whole mesh.
				vh.GetUIVertexStream(uiVertices);
				ApplyColorEffect();

				vh.Clear();
				vh.AddUIVertexTriangleStream(uiVertices);
			}
		}

		void ApplyColorEffect() {
			Color32 color = Color;
			for(int i = 0; i < uiVertices.Count; i++) {
				UIVertex vertex = uiVertices[i];
				ApplyColor(ref vertex, color);
				uiVertices[i] = vertex;
			}
		}

		void ApplyColor(ref UIVertex vertex, Color32 color) {
			vertex.color = ShadeColor(vertex.color, color, mode);
		}

		Color32 ShadeColor(Color32 colorA, Color32 colorB, Mode mode) {
			switch(mode) {
				case Mode.Add:
					return colorA.Add(colorB);
				case Mode.Subtract:
					return colorA.Subtract(colorB);
				case Mode.AdditiveBlend:
					return colorA.Blend(colorB);
				case Mode.Multiply:
					return colorA.Multiply(colorB);
				case Mode.Overwrite:
					return color;
				default:
					return colorB;
			}
		}

		public enum Mode {
			Add,
			Subtract,
			AdditiveBlend,
			Multiply,
			Overwrite
		}
	}
}
