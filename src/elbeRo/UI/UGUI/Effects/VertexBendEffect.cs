/*
 * Moves UI mesh vertices up or down along a sine wave of their x position, bending text or
 * graphics. Phase shifts the wave, scale sets its frequency and amplitude its height. keepBaseLine
 * adds one amplitude, so with a positive amplitude the offset runs from 0 to twice the amplitude
 * above the original line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI.Effects
{
	[AddComponentMenu("elbeRo/UI/UGUI/Effects/Bend Effect")]
	public class VertexBendEffect : BaseMeshEffect
	{
		[SerializeField]
		public float phase = 0;

		[SerializeField]
		private bool keepBaseLine = false;

		[SerializeField]
		public float scale = 10.0f;

		[SerializeField]
		public float amplitude = 35.0f;

		[SerializeField]
		private bool keepCharacter = true;

		public override void ModifyMesh(VertexHelper vh)
		{
			if(!this.IsActive())
			{
				return;
			}

			// Vertices are handled in quads of four, and every vertex of a quad gets the offset
			// computed at its first vertex, so each glyph moves as a whole without distorting.
			if(keepCharacter)
			{
				for(int i = 0; i < vh.currentVertCount; i += 4)
				{
					UIVertex uiVertex = new UIVertex();
					vh.PopulateUIVertex(ref uiVertex, i);
					// Example: with scale 10, phase 0 and amplitude 35, a vertex at x = 0 gets
					// sin(0) * 35 = 0, or 35 with keepBaseLine.
					float newY = Mathf.Sin(uiVertex.position.x * scale + phase) * amplitude + (keepBaseLine ? amplitude : 0);

					for(int j = 0; j < 4; j++)
					{
						vh.PopulateUIVertex(ref uiVertex, i + j);
						uiVertex.position.y += newY;
						vh.SetUIVertex(uiVertex, i + j);
					}
				}
			}
			else
			{
				for(int i = 0; i < vh.currentVertCount; i++)
				{
					UIVertex uiVertex = new UIVertex();
					vh.PopulateUIVertex(ref uiVertex, i);
					uiVertex.position.y += Mathf.Sin(uiVertex.position.x * scale + phase) * amplitude + (keepBaseLine ? amplitude : 0);
					vh.SetUIVertex(uiVertex, i);
				}
			}
		}
	}
}
