/*
 * Objective for a disc with three triggers: a success hole, a top fail zone and a bottom fail
 * zone. Each hit ORs a bit into holeMask (bottom 1, success 2, top 4) and shows the mesh whose
 * index equals that mask, so the visible mesh records which zones were hit. A fail starts a
 * cooldown of failTimeDelay during which no trigger counts, and no trigger counts after
 * completion.
 */
namespace CYVATRA.Show.Tricks
{
	// ncrunch: no coverage start
    public sealed class TargetDiskObjective : Objective
	{
		[UnityEngine.SerializeField] private elbeRo.Physics.TriggerDelegate successTrigger = null;
        [UnityEngine.SerializeField] private elbeRo.Physics.TriggerDelegate failTopTrigger = null;
        [UnityEngine.SerializeField] private elbeRo.Physics.TriggerDelegate failBottomTrigger = null;
		[UnityEngine.SerializeField] private float failTimeDelay = 1.0f;
        [UnityEngine.SerializeField] private UnityEngine.GameObject failMessagePrefab = null;
		[UnityEngine.SerializeField] private UnityEngine.GameObject failEffect = null;
		[UnityEngine.SerializeField] private UnityEngine.GameObject[] meshes = null;

		private float failTimer = 0;
		private int holeMask = 0;

		protected override void OnEnable()
		{
			base.OnEnable();

			SetHoleMask(0);

			successTrigger.TriggerEnter += SuccessTriggerEnter;
            failTopTrigger.TriggerEnter += FailTopTriggerEnter;
            failBottomTrigger.TriggerEnter += FailBottomTriggerEnter;
			
			// Activates the objective each time the component is enabled, after the mask has been
			// reset to 0.
			this.Activate();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			successTrigger.TriggerEnter -= SuccessTriggerEnter;
			failTopTrigger.TriggerEnter -= FailTopTriggerEnter;
			failBottomTrigger.TriggerEnter -= FailBottomTriggerEnter;
		}

		private void SuccessTriggerEnter(UnityEngine.Collider self, UnityEngine.Collider other)
		{
			// True once the cooldown has ended; for example, a fail at time 10 with failTimeDelay
			// 1 ignores every hit until after time 11.
			bool delayActive = (UnityEngine.Time.time > this.failTimer);

            if (!this.IsCompleted && delayActive)
			{
				elbeRo.Audio.AudioManager.Play("barrel");
				SetHoleMask(this.holeMask | 2);

                // The mesh and the sound change for any collider that reaches this trigger, but
                // only an IPlayerAgent completes the objective.
                var player = other.gameObject.GetComponent<CYVATRA.Game.IPlayerAgent>();
				if (player != null)
				{
					this.SetCompleted(player);
				}
			}
		}

		private void FailTopTriggerEnter(UnityEngine.Collider self, UnityEngine.Collider other)
		{
			bool delayActive = (UnityEngine.Time.time > this.failTimer);

            if (!this.IsCompleted && delayActive)
            {
				if (this.failEffect)
				{
					elbeRo.Pooling.GameObjectPool.Instantiate(this.failEffect, null, self.bounds.center);
				}

                SetHoleMask(this.holeMask | 4);

				this.failTimer = UnityEngine.Time.time + this.failTimeDelay;
				elbeRo.Audio.AudioManager.Play("barrel");
            }
        }

		private void FailBottomTriggerEnter(UnityEngine.Collider self, UnityEngine.Collider other)
		{
			bool delayActive = (UnityEngine.Time.time > this.failTimer);

            if (!this.IsCompleted && delayActive)
            {
				if (this.failEffect)
				{
					elbeRo.Pooling.GameObjectPool.Instantiate(this.failEffect, null, self.bounds.center);
				}

                SetHoleMask(this.holeMask | 1);

				this.failTimer = UnityEngine.Time.time + this.failTimeDelay;
				elbeRo.Audio.AudioManager.Play("barrel");
            }
		}

		private void SetHoleMask(int mask)
		{
			this.holeMask = mask;

			// Only meshes[mask] is active; for example, a bottom fail followed by a success gives
			// 1 | 2 = 3, so meshes[3] shows, and a mask at or beyond meshes.Length hides all of
			// them.
			for (int i = 0; i < this.meshes.Length; ++i)
			{
				this.meshes[i].SetActive(i == mask);
			}
		}
	}
	// ncrunch: no coverage end
}
