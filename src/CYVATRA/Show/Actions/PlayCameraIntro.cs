/*
 * Instantiates the camera intro prefab, when one is set, and stores the new instance in a
 * parameter for later states; it does not block.
 */
using elbeRo.StateMachine.Parameters;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using UnityEngine;
using CYVATRA.UI;
using elbeRo.Pooling;
using elbeRo.Attributes;
using elbeRo.Localization;
using elbeRo.General;
using CYVATRA.UI.Dialogues;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Play Camera Intro")]
	public class PlayCameraIntro : AbstractShowAction
	{
		[SerializeField]
		private GameObjectParameter cameraIntroPrefab;
		[SerializeField]
		private GameObjectParameter introInstance;
	
		public override void OnStateEnter() {
			base.OnStateEnter();

			// With no prefab, introInstance keeps its previous value.
			if(cameraIntroPrefab.Value)
				introInstance.Value = Instantiate(cameraIntroPrefab.Value);
		}
	}
}
