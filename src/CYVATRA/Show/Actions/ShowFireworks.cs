/*
 * Plays or stops the first Fireworks component found in the scene, depending on a bool parameter;
 * if none is found, it does nothing.
 */
using elbeRo.StateMachine.Parameters;
using UnityEngine;

namespace CYVATRA.Show.Actions
{

	public class ShowFireworks : AbstractShowAction
	{
		[SerializeField]
		private BoolParameter show = true;
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			Fireworks fireworks = (Fireworks)FindObjectOfType(typeof(Fireworks));
			if(fireworks) {
				if(show)
					fireworks.Play();
				else
					fireworks.Stop();
			}
		}
		#endregion
	}
}
