/*
 * Arena decoration that switches all its child renderers on or off. A prop whose display is
 * Complete hides itself in Awake and stays hidden until Enable is called.
 */
using UnityEngine;

using elbeRo.General;

namespace CYVATRA.Show
{
	public sealed class ArenaProp : CachedMonoBehaviour
	{
		public DisplayState display;

		public bool DisplayShow { get { return this.display == DisplayState.Show; } }
		public bool DisplayComplete { get { return this.display == DisplayState.Complete; } }

		protected override void Awake()
		{
			base.Awake();

			if (DisplayComplete)
			{
				Disable();
			}
		}

		public void Enable()
		{
			// Renderers are fetched on each call, so children added later are included too.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = true;
			}
		}

		public void Disable()
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = false;
			}
		}
		public enum DisplayState
		{
			Show,
			Complete
		}
	}
}
