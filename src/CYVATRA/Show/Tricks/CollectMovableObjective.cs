/*
 * Spawns a trail of animated coins that share one movement clip, and collects movable coins
 * instead of static ones. Awake creates coinAmount children from the prefab and starts each at a
 * later point in the clip, so they spread along part of its path. Activate registers every
 * CollectibleCoinMovable under the current trickset root, in hierarchy order, and makes the first
 * one current. Pausing freezes the "movement" state of every child Animation, and resuming
 * restores normal speed.
 */
using UnityEngine;
using CYVATRA.Level;
using CYVATRA.Game;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using CYVATRA.UI;
using elbeRo.Pooling;
using elbeRo.Singleton;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/CollectMovableObjective")]
	public sealed class CollectMovableObjective : CollectObjective
	{
		[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("MovingCoinPrefab")]
		private GameObject movingCoinPrefab;

		[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("MovementAnimation")]
		private AnimationClip movementAnimation;

		[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("CoinAmount")]
		private int coinAmount;

        [SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("CoinTrailLength")]
        private float coinTrailLength = 1.0f;


		protected override void Awake()
		{
			base.Awake();

			float time = 0.0f;
			// Time gap between neighbouring coins in the clip. For example, a 4 s clip with a
			// trail length of 0.5 and 4 coins gives 0.5 s, so the coins start at 0, 0.5, 1.0 and
			// 1.5 s.
			float inc = movementAnimation.length * coinTrailLength / coinAmount;

			if(movingCoinPrefab != null)
			{
				for(int i=0; i<coinAmount; ++i)
				{
					var coin = GameObject.Instantiate(movingCoinPrefab);
					coin.transform.parent = transform;
					coin.transform.localPosition = Vector3.zero;

					var anim = coin.GetComponent<Animation>();
					anim.AddClip(movementAnimation, "movement");
					// The state time is set before Play so each coin begins at its own offset
					// rather than all starting together at zero.
					anim["movement"].time = time;
					anim.Play("movement");

					time += inc;
				}
			}
		}
		public override void Activate ()
		{

			CollectibleCoinMovable[] coins = LevelManager.CurrentLevelController.CurrentTricksetRuntime.TricksetRoot.GetComponentsInChildren<CollectibleCoinMovable>();
			for(int i=0;i<coins.Length;++i)
			{
				AddCollectible(coins[i]);
			}

			if(collectibles.Count > 0)
			{
				SetCurrent(collectibles[0]);
			}
			
			base.Activate();
		}

		protected override void HandlePauseGameEvent(GamePauseEvent @event)
		{
			base.HandlePauseGameEvent(@event);

			if(@event.Paused)
			{
				Animation[] animations = GetComponentsInChildren<Animation>();
				foreach(var anim in animations)
				{
					// Setting the speed to zero, rather than stopping the clip, keeps each coin's
					// place in the clip so it carries on from there on resume.
					anim["movement"].speed = 0.0f;
				}
			}
			else
			{
				Animation[] animations = GetComponentsInChildren<Animation>();
				foreach(var anim in animations)
				{
					anim["movement"].speed = 1.0f;
				}
			}
		}
	}
}
