/*
 * Shows or hides the movie bars, either at once or by fading.
 */
using elbeRo.StateMachine.Parameters;
using elbeRo.UI.Window;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/UI/Show Movie Bars")]
	public sealed class ShowMovieBars : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private bool immediately;
		[SerializeField]
		private bool waitForFinish;
		[SerializeField]
		private bool show = true;
		#endregion
		#region Overrides
		public override void OnStateEnter() {
			base.OnStateEnter();

			// Without waitForFinish the action is finished immediately; with it, the fade callback
			// finishes it, while the immediate paths finish at once either way.
			IsFinished = !waitForFinish;

			if(show) {
				if(immediately) {
					UI.MovieBars.Show(false);
					IsFinished = true;
				}
				else
					UI.MovieBars.FadeIn(false, () => IsFinished = true);
			}
			else {
				if(immediately) {
					UI.MovieBars.Hide();
					IsFinished = true;
				}
				else
					UI.MovieBars.FadeOut(() => IsFinished = true);
			}
		}
		#endregion
	}
}
