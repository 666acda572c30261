namespace CYVATRA.Show.Tricks
{
    using elbeRo;
    using elbeRo.EventSystems;
    using elbeRo.EventSystems.Events;
    using elbeRo.General;
    using elbeRo.Pooling;
    using elbeRo.Singleton;
    using CYVATRA.Game.Dolphin;
    using CYVATRA.Social;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Coroutine = elbeRo.General.Coroutine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// The spawner of fish for a combo event
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/BonusFishSpawn")]
    public sealed class BonusFishSpawn : WeakMonoBehaviourSingleton<BonusFishSpawn>
    {
        /// <summary>
        /// The amount of fish collected since the last spawn
        /// </summary>
        private static int currentCombo;

        /// <summary>
        /// Callback that triggers when all fish are collected
        /// </summary>
        private Action onCollectedCallback;

        /// <summary>
        /// The instanciated prefab of the bonus fish
        /// </summary>
        private List<GameObject> fishInstances = new List<GameObject>();

        /// <summary>
        /// The prefab to be instanciated
        /// </summary>
        [SerializeField]
        private GameObject BonusFishPrefab;

        /// <summary>
        /// Forces that should be applied when instanciating
        /// </summary>
        [SerializeField]
        private MinMaxFloat[] force;

        /// <summary>
        /// Coroutine which waits before instantiating
        /// </summary>
        private Coroutine spawnFishCoroutine;

        /// <summary>
        /// Torques that should be applied when instanciating
        /// </summary>
        [SerializeField]
        private MinMaxFloat[] torque;

        /// <summary>
        /// Spawns a number of bonus fish in a group
        /// </summary>
        /// <param name="delay">Delay before the fish should be spawned</param>
        /// <param name="count">The amount of fish the should be spawned</param>
        /// <param name="staticSpawn">Spawn the fish in a static way</param>
        /// <param name="onCollect">Callback that triggers when all fish are collected</param>
        public void SpawnFish(float delay, int count, bool staticSpawn, Action onCollect)
        {
            // Previous fish go back to the pool first, so only one group is ever live and the
            // combo counts against the new group.
            this.ClearFish();
            this.onCollectedCallback = onCollect;

            // A pending spawn is cancelled so an earlier delayed spawn cannot add fish to the new
            // group.
            if (this.spawnFishCoroutine != null)
            {
                this.spawnFishCoroutine.KillCoroutine();
                this.spawnFishCoroutine = null;
            }

            if (staticSpawn)
            {
                this.spawnFishCoroutine = Coroutine.Create(this.TriggerStaticFishSpawn(delay));
            }
            else
            {
                this.spawnFishCoroutine = Coroutine.Create(this.TriggerFishSpawn(delay, count));
            }

            // count is ignored for static spawns; only one fish is created.
            currentCombo = 0;
        }

        /// <summary>
        /// Spawns a static bonus fish
        /// </summary>
        /// <param name="delay">Delay before the fish should be spawned</param>
        /// <param name="onCollect">Callback that triggers when the fish is collected</param>
        public void SpawnStaticFish(float delay, Action onCollect)
        {
            this.ClearFish();
            this.onCollectedCallback = onCollect;

            if (this.spawnFishCoroutine != null)
            {
                this.spawnFishCoroutine.KillCoroutine();
                this.spawnFishCoroutine = null;
            }

            this.spawnFishCoroutine = Coroutine.Create(this.TriggerStaticFishSpawn(delay));
            currentCombo = 0;
        }

        public static void OnCollected(BonusFish fish)
        {
            currentCombo++;

            // Compares against the fish spawned so far; collecting during a partially spawned
            // group compares against a smaller count. The callback can fire again for catches
            // beyond the group size.
            if (currentCombo >= Instance.fishInstances.Count && Instance.onCollectedCallback != null)
                Instance.onCollectedCallback.Invoke();

            // Reported on every catch with the running combo, not only when the group is complete.
            AchievementChecker.CheckAndReportFishSnacksAchievement(currentCombo);
        }

        #region Mono Behaviour

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (this.spawnFishCoroutine != null)
            {
                this.spawnFishCoroutine.KillCoroutine();
                this.spawnFishCoroutine = null;
            }

            foreach (GameObject fish in this.fishInstances)
            {
                if (fish != null)
                {
                    elbeRo.Pooling.GameObjectPool.ReturnToPool(fish);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Pausing the game pauses the delayed spawn so the delay does not run out during a
            // pause.
            EventSystem.Instance.AddListener<GamePauseEvent>(this.HandleGamePauseEvent);
        }

        private void OnDisable()
        {
            EventSystem.Instance.RemoveListener<GamePauseEvent>(this.HandleGamePauseEvent);
        }

        #endregion Mono Behaviour

        #region Helpers

        /// <summary>
        /// Clear the references to the previous spawned fish
        /// </summary>
        private void ClearFish()
        {
            int i = this.fishInstances.Count;
            while (--i >= 0)
            {
                elbeRo.Pooling.GameObjectPool.ReturnToPool(this.fishInstances[i]);
            }

            this.fishInstances.Clear();
        }

        /// <summary>
        /// Handle pausing and continuing the spawing of the fish
        /// </summary>
        /// <param name="ev"></param>
        private void HandleGamePauseEvent(GamePauseEvent ev)
        {
            if (this.spawnFishCoroutine != null)
            {
                if (ev.Paused)
                {
                    this.spawnFishCoroutine.Pause();
                }
                else
                {
                    this.spawnFishCoroutine.Continue();
                }
            }
        }

        /// <summary>
        /// Coroutine that spawns the fish
        /// </summary>
        /// <param name="delay">Delay before the fish should be spawned</param>
        /// <param name="count">The amount of fish the should be spawned</param>
        /// <returns>Yield instructions for the coroutine</returns>
        private IEnumerator TriggerFishSpawn(float delay, int count)
        {
            yield return new WaitForSeconds(delay);
            yield return new WaitForFixedUpdate();
            // Cleared before spawning so later pause events or a new SpawnFish do not touch a
            // finished coroutine.
            this.spawnFishCoroutine = null;

            // Spawn new fish
            for (int i = 0; i < count; i++)
            {
                // t maps i onto -count..count, e.g. count 3 gives -3, 0, 3; it is not used
                // afterwards. With count 1 the division is 0/0.
                float t = ((float)i / (float)(count - 1) * 2.0f - 1.0f) * count;

                GameObject go = GameObjectPool.Instantiate(this.BonusFishPrefab);
                this.fishInstances.Add(go);
                go.transform.position = this.cachedTransform.position;

                // force and torque need at least count entries, indexed per fish.
                float yForce = Random.Range(this.force[i].min, this.force[i].max);
                float zRotation = Random.Range(this.torque[i].min, this.torque[i].max);
                Rigidbody body = go.GetComponent<Rigidbody>();
                body.isKinematic = false;
                // The "y" force is applied along world x as a single impulse.
                body.AddForce(new Vector3(yForce, 0, 0), ForceMode.Impulse);
                body.AddTorque(new Vector3(0, 0, zRotation), ForceMode.Force);
            }

            // Pull the camera towards the dolphin
            FollowPanCYVATRA cam = FollowPanCYVATRA.main;
            if (cam)
            {
                // Assumes a dolphin exists when a camera is present.
                cam.SetTargetSmooth(Dolphin.Instance.cachedTransform, 2f);
            }
        }

        /// <summary>
        /// Coroutine that spawns the fish
        /// </summary>
        /// <param name="delay">Delay before the fish should be spawned</param>
        /// <returns>Yield instructions for the coroutine</returns>
        private IEnumerator TriggerStaticFishSpawn(float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return new WaitForFixedUpdate();
            this.spawnFishCoroutine = null;

            // Spawn new fish
            GameObject go = GameObjectPool.Instantiate(this.BonusFishPrefab);
            this.fishInstances.Add(go);
            go.transform.position = this.cachedTransform.position;

            Rigidbody body = go.GetComponent<Rigidbody>();
            body.isKinematic = false;

            BonusFish fish = go.GetComponent<BonusFish>();
            // The static fish stays until collected or the group is cleared.
            fish.DoAutodestruct = false;

            // Pull the camera towards the dolphin
            FollowPanCYVATRA cam = FollowPanCYVATRA.main;
            if (cam)
            {
                cam.SetTargetSmooth(Dolphin.Instance.cachedTransform, 2f);
            }
        }
        #endregion Helpers
    }
}
