/*
 * Colours a UI mesh with a UnityEngine.Gradient, combining each vertex colour with the sampled
 * colour through the chosen mode. The mesh is read as a triangle stream, recoloured and written
 * back. In global mode, positions within the whole mesh's bounding box map to a sample from 0 to
 * 1, so the gradient spans the full graphic. In local mode, each quad gets its own copy of the
 * gradient, chosen from its corner index alone.
 */
namespace elbeRo.UI.UGUI.Effects {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using elbeRo.Attributes;
	using elbeRo.Extensions;

	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect {
		[SerializeField]
		GradientMode gradientMode = GradientMode.Multiply;
		[SerializeField]
		private UnityEngine.Gradient gradient = new UnityEngine.Gradient();
		[SerializeField]
		private GradientDirection direction;
		[SerializeField, HideInNormalInspector, System.Obsolete]
		private UnityEngine.Gradient horizontalGradient = new UnityEngine.Gradient();
		[SerializeField, HideInNormalInspector, System.Obsolete]
		private UnityEngine.Gradient verticalGradient = new UnityEngine.Gradient();
		[SerializeField]
		bool flip;
		[SerializeField]
		private bool @global = true;

		List<UIVertex> uiVertices;

		public override void ModifyMesh(VertexHelper vh) {
			if(IsActive()) {
				if(uiVertices == null) {
					uiVertices = new List<UIVertex>();
				}

				uiVertices.Clear();
				vh.GetUIVertexStream(uiVertices);

				if(@global) {
					ApplyGlobalGradient(uiVertices);
				} else {
					ApplyLocalGradient(uiVertices);
				}

				vh.Clear();
				vh.AddUIVertexTriangleStream(uiVertices);
			}
		}

		void ApplyGlobalGradient(List<UIVertex> verts) {
			// An empty mesh is left unchanged.
			if(verts == null || verts.Count <= 0)
				return;

			float bottomY = verts[0].position.y;
			float topY = verts[0].position.y;
			float leftX = verts[0].position.x;
			float rightX = verts[0].position.x;

			// Find height & width of the control rect(text)
			for(int i = 0; i < verts.Count; ++i) {
				float y = verts[i].position.y;
				float x = verts[i].position.x;

				if(y > topY) {
					topY = y;
				} else if(y < bottomY) {
					bottomY = y;
				}

				if(x > rightX) {
					rightX = x;
				} else if(x < leftX) {
					leftX = x;
				}
			}

			float height = topY - bottomY;
			float width = rightX - leftX;

			// Apply Gradient colors to verts.
			for(int i = 0, n = verts.Count; i < n; ++i) {
				UIVertex vertex = verts[i];
				Color32 color = vertex.color;

				switch(direction) {
					case GradientDirection.Vertical:
						// Unflipped, the top of the box samples 0 and the bottom samples 1. For
						// example, with bottomY 0, height 100 and a vertex at y 25, the sample is
						// 1 - 0.25 = 0.75. flip reverses this.
						color = gradient.Evaluate(flip ? ((vertex.position.y - bottomY) / height) : (1 - (vertex.position.y - bottomY) / height));
						break;
					case GradientDirection.Horizontal:
						// Unflipped, the left edge samples 0 and the right edge samples 1.
						color = gradient.Evaluate(flip ? 1 - ((vertex.position.x - leftX) / width) : (vertex.position.x - leftX) / width);
						break;
					case GradientDirection.Diagonal1:
						float vy = flip ? ((vertex.position.y - bottomY) / height) : (1 - (vertex.position.y - bottomY) / height);
						float vx = flip ? 1 - ((vertex.position.x - leftX) / width) : ((vertex.position.x - leftX) / width);
						// Averaging the two axes makes the top-left corner sample 0 and the
						// bottom-right sample 1, unflipped.
						color = gradient.Evaluate(Mathf.Lerp(vx, vy, 0.5f));
						break;
					case GradientDirection.Diagonal2:
						// Here the vertical term is not inverted, so bottom-left samples 0 and
						// top-right samples 1, unflipped.
						float vy2 = flip ? (1 - (vertex.position.y - bottomY) / height) : ((vertex.position.y - bottomY) / height);
						float vx2 = flip ? 1 - ((vertex.position.x - leftX) / width) : ((vertex.position.x - leftX) / width);
						color = gradient.Evaluate(Mathf.Lerp(vx2, vy2, 0.5f));
						break;
				}

				ApplyColor(ref vertex, color);
				verts[i] = vertex;
			}
		}

		void ApplyLocalGradient(List<UIVertex> verts) {
			for(int i = 0, n = verts.Count; i < n; ++i) {
				UIVertex vertex = verts[i];
				Color32 color = vertex.color;
				// The triangle stream holds each quad as corners 0,1,2,2,3,0.
				int corner = i % 6;
				// Maps stream positions 3, 4 and 5 to corners 2, 3 and 0. For example, i = 10
				// gives 10 % 6 = 4, which is corner 3.
				corner = corner == 3 ? 2 : corner == 4 ? 3 : corner == 5 ? 0 : corner;

				switch(direction) {
					case GradientDirection.Vertical:
						// Vertices 0 and 3 of each quad get one end of the gradient and vertices 1
						// and 2 the other; the quad corner is taken from the six-vertex
						// triangle stream from GetUIVertexStream.
						color = (corner % 4 == 0 || (corner - 3) % 4 == 0) ? gradient.Evaluate(flip ? 0 : 1) : gradient.Evaluate(flip ? 1 : 0);
						break;
					case GradientDirection.Horizontal:
						// Unflipped, corners 0 and 1 sample 0 and corners 2 and 3 sample 1.
						color = (corner % 4 == 0 || (corner - 1) % 4 == 0) ? gradient.Evaluate(flip ? 1 : 0) : gradient.Evaluate(flip ? 0 : 1);
						break;
					case GradientDirection.Diagonal1:
						// Corners 0 and 2 take the midpoint; unflipped, corner 1 samples 0 and
						// corner 3 samples 1.
						switch(corner % 4) {
							case 0:
							case 2:
								color = gradient.Evaluate(0.5f);
								break;
							case 1:
								color = gradient.Evaluate(flip ? 1 : 0);
								break;
							case 3:
								color = gradient.Evaluate(flip ? 0 : 1);
								break;
						}
						break;
					case GradientDirection.Diagonal2:
						// Corners 1 and 3 take the midpoint; unflipped, corner 0 samples 0 and
						// corner 2 samples 1.
						switch(corner % 4) {
							case 1:
							case 3:
								color = gradient.Evaluate(0.5f);
								break;
							case 0:
								color = gradient.Evaluate(flip ? 1 : 0);
								break;
							case 2:
								color = gradient.Evaluate(flip ? 0 : 1);
								break;
						}
						break;
				}

				ApplyColor(ref vertex, color);
				verts[i] = vertex;
			}
		}

		/// <summary>
		/// The Evaluate result converts to Color32 on assignment. Overwrite discards the vertex's
		/// own colour entirely.
		/// </summary>
		void ApplyColor(ref UIVertex v, Color32 color) {
			switch(gradientMode) {
				case GradientMode.Add:
					v.color = v.color.Add(color);
					break;
				case GradientMode.Subtract:
					v.color = v.color.Subtract(color);
					break;
				case GradientMode.AdditiveBlend:
					v.color = v.color.Blend(color);
					break;
				case GradientMode.Multiply:
					v.color = v.color.Multiply(color);
					break;
				case GradientMode.Overwrite:
					v.color = color;
					break;
				default:
					break;
			}
		}

		public enum GradientDirection {
			Vertical,
			Horizontal,
			Diagonal1,
			Diagonal2
		}

		public enum GradientMode {
			Add,
			Subtract,
			AdditiveBlend,
			Multiply,
			Overwrite
		}
	}
}
