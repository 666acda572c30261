/*
 * Enables or disables every spotlight listed in the scene's ShowData from a bool parameter; a
 * scene without ShowData is skipped silently.
 */
using elbeRo.Attributes;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Set Spotlight Enabled")]
	public class SetSpotlightEnabled : AbstractShowAction
	{
		#region Variables
		[SerializeField]
		private BoolParameter enable;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();

			if(MonoBehaviourSingleton<ShowData>.Instance) {
				MonoBehaviourSingleton<ShowData>.Instance.SetSpotlightsEnabled(enable.Value);
			}
		}
		#endregion
	}
}
