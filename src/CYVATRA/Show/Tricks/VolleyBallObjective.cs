/*
 * Plays the trainer's volleyball animation once, on the first frame the ball is within 10 units of
 * target, and can take over an object passed to OnEnterTriggerObjective.
 */
using UnityEngine;

using elbeRo;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Input;
using elbeRo.Physics;

using CYVATRA.Game.Dolphin;
using CYVATRA.Score;
using CYVATRA.UI.Menu;
using CYVATRA.UI;
using CYVATRA.LevelEditor;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objectives/VolleyBallObjective")]
	public sealed class VolleyBallObjective : CachedMonoBehaviour
	{
		[SerializeField]
		private Trainer trainer;

		[SerializeField]
		private GameObject ball;

		[SerializeField]
		private GameObject target;

		private bool fading = false;
		private bool started = false;
		
		private void Start()
		{
			started = false;
			// Any PhysicsBall found in the scene replaces the ball set in the Inspector.
			PhysicsBall b = (PhysicsBall)GameObject.FindObjectOfType(typeof(PhysicsBall));
			if (b)
			{
				ball = b.gameObject;
			}
		}
		
		private void Update()
		{
			if (target && ball)
			{
				// Gives 1 at zero distance and 0 at 10 units or more, e.g. 4 units gives 0.6, so
				// any value above 0 means closer than 10.
				float distance = 1 - Mathf.Clamp01(Vector3.Distance(target.transform.position, ball.transform.position) / 10);
				if (distance > 0 && !fading && !started)
				{
					started = true;
					trainer.PlayAnimation(TrainerAnimation.Volleyball);
				}
			}
		}

		private void OnEnterTriggerObjective(GameObject go)
		{
			if (trainer && go)
			{
				// Parenting and removing the Rigidbody make the object move with this one instead
				// of by physics.
				go.transform.parent = cachedTransform;
				Destroy(go.GetComponent<Rigidbody>());
			}
		}
    }
}
