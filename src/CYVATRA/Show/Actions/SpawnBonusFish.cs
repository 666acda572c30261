/*
 * Spawns bonus fish through the BonusFishSpawn singleton when the state is entered, passing
 * HandleCollectedFish as the callback to SpawnFish. If waitForFinish is set, the state stays
 * unfinished until that callback runs or the collectTimeout countdown in OnStateUpdated runs out.
 * Both paths start a delay of nextTricksetDelay seconds and then mark the action finished, so with
 * a timeout of 10 and a delay of 2 an uncollected batch finishes after about 12 unpaused seconds.
 * Leaving the state kills a pending delay.
 */
namespace CYVATRA.Show.Actions
{
	using CYVATRA.Show.Tricks;
	using elbeRo.General;
	using elbeRo.Singleton;

	using elbeRo.StateMachine.Parameters;
	using UnityEngine;

	[AddComponentMenu("CYVATRA/Show/Spawn Bonus Fish")]
	public class SpawnBonusFish : AbstractShowAction
	{
		[Header("Parameters")]
		[SerializeField]
		private FloatParameter spawnDelay = 2f;
		[SerializeField]
		private IntParameter spawnAmount = 3;
		[SerializeField]
		private FloatParameter collectTimeout = 10;
		[SerializeField]
		private FloatParameter nextTricksetDelay = 2;
		[SerializeField]
		private bool spawnStatic = false;

		[Header("Result")]
		[SerializeField]
		private bool waitForFinish = false;

		private elbeRo.General.Coroutine delayFinishRoutine;
		private float timer = 0f;

		public override void OnStateEnter()
		{
			base.OnStateEnter();

			// When waitForFinish is false the action counts as finished at once, and the countdown
			// is skipped because it only runs while the action is unfinished.
			IsFinished = !waitForFinish;

			if(MonoBehaviourSingleton<BonusFishSpawn>.Instance)
			{
				MonoBehaviourSingleton<BonusFishSpawn>.Instance.SpawnFish(spawnDelay, spawnAmount, spawnStatic, HandleCollectedFish);
			}

			timer = collectTimeout;
		}

		public override void OnStateUpdated()
		{
			base.OnStateUpdated();

			if(!CYVATRAGame.Paused && !IsFinished)
			{
				if(timer > 0f)
				{
					timer -= Time.deltaTime;
				}
				else if(delayFinishRoutine == null)
				{
					// When the timeout runs out the delayed finish is started once, unless
					// a delay routine is already pending.
					HandleCollectedFish();
				}
			}
		}

		public override void OnStateExit()
		{
			base.OnStateExit();

			// Killing the pending delay stops it from setting IsFinished after the state has
			// already been left.
			if(delayFinishRoutine != null)
			{
				delayFinishRoutine.KillCoroutine();
			    delayFinishRoutine = null;
			}
		}

		private void HandleCollectedFish()
		{
			delayFinishRoutine = elbeRo.General.Coroutine.WaitForSeconds(nextTricksetDelay, ()=>
			{
				IsFinished = true;
			});
		}
	}
}
