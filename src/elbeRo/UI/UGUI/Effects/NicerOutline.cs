/*
 * Draws an outline by stacking eight offset, recoloured copies of a UI mesh under the original.
 * ModifyMesh reads the mesh as a triangle stream and calls ApplyShadow eight times, once for each
 * of the four diagonals and four axes. Each call recolours and shifts one block in place and
 * appends an untouched copy, which the next call shifts in turn. The untouched block left at the
 * end is drawn on top.
 */
namespace elbeRo.UI.UGUI.Effects {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;

	[AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect {

		[SerializeField]
		Color effectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		Vector2 effectDistance = new Vector2(1f, -1f);

		[SerializeField]
		bool useGraphicAlpha = true;

		/// <summary>
		/// Effect color.
		/// </summary>
		public Color EffectColor {
			get { return effectColor; }
			set {
				effectColor = value;
				if(graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary>
		/// Effect distance.
		/// </summary>
		public Vector2 EffectDistance {
			get { return effectDistance; }
			set {
				// Each axis is clamped to plus or minus 600, and an unchanged value skips the mesh
				// rebuild.
				if(value.x > 600)
					value.x = 600;
				if(value.x < -600)
					value.x = -600;
				if(value.y > 600)
					value.y = 600;
				if(value.y < -600)
					value.y = -600;

				if(effectDistance == value)
					return;

				effectDistance = value;

				if(graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary>
		/// Should the shadow inherit the alpha from the graphic?
		/// </summary>
		public bool UseGraphicAlpha {
			get { return useGraphicAlpha; }
			set {
				useGraphicAlpha = value;
				if(graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		/// <summary>
		/// Modifies the geometry of the object that this component is attached to.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive())
				return;

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			var text = GetComponent<Text>();
			var best_fit_adjustment = 1f;

			if(text && text.resizeTextForBestFit) {
				// For best-fit text the offset scales with the font size actually used. For
				// example, size 20 with a max of 41 gives 20 / 40 = 0.5, so a distance of (1, -1)
				// becomes (0.5, -0.5).
				best_fit_adjustment = ((float)text.cachedTextGenerator.fontSizeUsedForBestFit) / (text.resizeTextMaxSize - 1);
			}

			var s_EffectDistance = EffectDistance;
			float x = s_EffectDistance.x * best_fit_adjustment;
			float y = s_EffectDistance.y * best_fit_adjustment;

			int start = 0;
			int end = verts.Count;

			// Each call's end is the list length at that moment. With N vertices, the first pass
			// shifts [0, N) and leaves a copy at [N, 2N), and the next pass shifts that copy.
			// After eight passes the list holds 9N vertices.
			ApplyShadow(verts, EffectColor, start, verts.Count, x, y);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, x, -y);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, -x, y);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, -x, -y);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, x, 0);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, -x, 0);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, 0, y);
			start = end;
			end = verts.Count;

			ApplyShadow(verts, EffectColor, start, verts.Count, 0, -y);


			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y) {
			UIVertex vt;

			// Reserving twice the count lets the appends below fit without the list reallocating
			// mid-loop.
			var neededCapacity = verts.Count * 2;
			if(verts.Capacity < neededCapacity)
				verts.Capacity = neededCapacity;

			for(int i = start; i < end; ++i) {
				vt = verts[i];
				// The appended vertex is the unshifted original; only the one at index i becomes
				// the shadow.
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
				var newColor = color;
				if(useGraphicAlpha)
					newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				vt.color = newColor;
				verts[i] = vt;
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y) {
			var neededCapacity = verts.Count * 2;
			if(verts.Capacity < neededCapacity)
				verts.Capacity = neededCapacity;

			ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}
	}
}
