/*
 * Mirrors the texture of a UI mesh by swapping texture coordinates between the corners of each
 * four-vertex quad, leaving vertex positions unchanged.
 */
namespace elbeRo.UI.UGUI.Effects {
	using UnityEngine;
	using UnityEngine.UI;

	[AddComponentMenu("elbeRo/UI/UGUI/Effects/Flip Effect")]
	public class Flip : BaseMeshEffect {
		[SerializeField]
		bool flipX;
		[SerializeField]
		bool flipY;

		public bool FlipX {
			get {
				return flipX;
			}
			set {
				flipX = value;
			}
		}

		public bool FlipY {
			get {
				return flipY;
			}
			set {
				flipY = value;
			}
		}

		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive()) {
				return;
			}

			// Steps through the mesh one quad at a time. flipY swaps corners 0 with 1 and 2 with
			// 3, and flipX swaps 0 with 3 and 1 with 2. With both set, each corner ends up with
			// the coordinates of the opposite corner, e.g. corner 0 gets those of corner 2.
			for(int i = 0; i < vh.currentVertCount; i += 4) {
				var uiVertices = new UIVertex[4];
				vh.PopulateUIVertex(ref uiVertices[0], i);
				vh.PopulateUIVertex(ref uiVertices[1], i + 1);
				vh.PopulateUIVertex(ref uiVertices[2], i + 2);
				vh.PopulateUIVertex(ref uiVertices[3], i + 3);

				if(FlipY) {
					FlipUV(ref uiVertices[0], ref uiVertices[1]);
					FlipUV(ref uiVertices[2], ref uiVertices[3]);
				}

				if(FlipX) {
					FlipUV(ref uiVertices[0], ref uiVertices[3]);
					FlipUV(ref uiVertices[1], ref uiVertices[2]);
				}

				vh.SetUIVertex(uiVertices[0], i + 0);
				vh.SetUIVertex(uiVertices[1], i + 1);
				vh.SetUIVertex(uiVertices[2], i + 2);
				vh.SetUIVertex(uiVertices[3], i + 3);
			}
		}

		private void FlipUV(ref UIVertex vertex1, ref UIVertex vertex2) {
			Vector2 uv0 = vertex1.uv0;
			vertex1.uv0 = vertex2.uv0;
			vertex2.uv0 = uv0;
		}
	}
}
