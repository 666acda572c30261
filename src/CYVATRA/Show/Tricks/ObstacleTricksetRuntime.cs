/*
 * This runs an obstacle trickset: each TricksetElement with a prefab is spawned under the root
 * with its position, rotation and scale, and the instances are tracked in trickInstances. In play
 * mode, buoyant parts are scaled to size, every instance gets an OnCreate message, and the build
 * waits until every animated objective reports ready. Activate turns on target indicators and
 * gives the dolphin normal physics back. Teardown fades obstacles when asked, destroys each
 * instance after its delay and reports completion once all of them have gone. The runtime counts
 * as destroyed whenever no instances are tracked.
 */
using elbeRo.General;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using CYVATRA.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Show.Tricks
{
    public class ObstacleTricksetRuntime : AbstractTricksetRuntime
    {
        List<GameObject> trickInstances = new List<GameObject>();

        public override bool ShouldSpawnBonusFish
        {
            get
            {
                float time = ObjectiveCollection.GetAudienceTime(false);
                return Trickset.GetAudienceBonus(time).bonus > 0.5f;
            }
        }

        /// <summary>
        /// The list is also empty before the first build, so a fresh runtime reads as destroyed
        /// too.
        /// </summary>
        public override bool IsDestroyed => trickInstances.Count == 0;

        public ObstacleTricksetRuntime(ObstacleTrickset trickset) : base(trickset)
        {
        }

        public override void Activate(float audienceTimeBonus)
        {
            base.Activate(audienceTimeBonus);

            // Objectiveindicator
            AddTargetIndicator[] iobjects = TricksetRoot.GetComponentsInChildren<AddTargetIndicator>();
            foreach (AddTargetIndicator iobject in iobjects)
            {
                iobject.Activate();
            }

            // Focus: Reset old pan
            FollowPan pan = Camera.main.GetComponent<FollowPan>();
            if (pan != null)
            {
                Dolphin.Instance.Buoyancy.EnableBuoyancy = true;
                Dolphin.Instance.Buoyancy.Reset();
                Dolphin.Instance.BendController.Reset();
                Dolphin.Instance.CachedRigidbody.useGravity = true;
                Dolphin.Instance.CachedRigidbody.isKinematic = false;
            }
        }
        
        protected override IEnumerator InstantiateTricksetInternal(bool tween, Action onComplete)
        {
            // This clears instances from an earlier build; when none are tracked, the teardown
            // coroutine skips everything, its callback included.
            DestroyTricks(false, 0.0f);

            int count = Trickset.TrickPrefabs.Count;
            for (int i = 0; i < count; i++)
            {
                TricksetElement e = Trickset.TrickPrefabs[i];
                // A missing prefab is logged with its index and skipped, so the later elements
                // still spawn.
                if (e.Prefab)
                {
                    GameObject instance = SpawnTrick(e);
                    trickInstances.Add(instance);

                    AbstractPhysicsObstacle obstacle = instance.GetComponentInChildren<AbstractPhysicsObstacle>();
                    if (obstacle)
                    {
                        obstacle.Initialize(e.Position, e.Rotation, e.Scale);
                    }

                    if (Application.isPlaying)
                    {
                        Buoyancy[] buoyancies = instance.GetComponentsInChildren<Buoyancy>(true);
                        for (int j = 0, m = buoyancies.Length; j < m; j++)
                        {
                            Buoyancy buoyancy = buoyancies[j];
                            // Only Scale.x scales mass and buoyancy volume: Scale (2, 1, 1) with
                            // mass 3 gives mass 6 and doubles the volume.
                            buoyancy.GetComponent<Rigidbody>().mass *= e.Scale.x;
                            buoyancy.volume *= e.Scale.x;
                        }
                        
                        // DontRequireReceiver lets instances without an OnCreate handler take the
                        // message without an error.
                        instance.BroadcastMessage("OnCreate", tween, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    Debug.LogWarning("Trickset Prefab at index " + i + " is null: " + Trickset.name, Trickset);
                }
            }

            if (Application.isPlaying)
            {
                IAnimatedObjective[] objectives = TricksetRoot.GetComponentsInChildren<IAnimatedObjective>(true);
                int count2 = objectives.Length;
                // This polls once per frame until no objective reports not ready; outside play
                // mode onComplete is not called at all.
                yield return new WaitWhile(() =>
                {
                    for (int i = 0; i < count2; i++)
                    {
                        if (!objectives[i].IsReady)
                        {
                            return true;
                        }
                    }
                    return false;
                });

                onComplete?.Invoke();
            }
        }

        private GameObject SpawnTrick(TricksetElement trick)
        {
            GameObject obj = UnityEngine.Object.Instantiate(trick.Prefab, trick.Position, trick.Rotation, TricksetRoot);
            obj.transform.localScale = trick.Scale;
            return obj;
        }

        protected override IEnumerator DestroyTricksetInternal(bool tween, float time, Action onComplete)
        {
            if (!IsDestroyed)
            {
                // Entries already destroyed elsewhere are dropped so they are neither faded nor
                // waited on.
                trickInstances.RemoveAll((o) => o == null); // removes all deleted objects (e.g. if they are singletons)

                List<Coroutine> routines = new List<Coroutine>();

                // Walking backwards keeps the loop valid if a callback removes go from
                // trickInstances before the loop reaches the next item.
                for (int i = trickInstances.Count; --i >= 0;)
                {
                    GameObject go = trickInstances[i];
                    if (go)
                    {
                        float delay = 0;
                        if (tween)
                        {
                            Obstacle[] obstacles = go.GetComponentsInChildren<Obstacle>(true);
                            for (int j = obstacles.Length; --j >= 0;)
                            {
                                Obstacle obstacle = obstacles[j];
                                // The longest fade delay wins, and time acts as a floor: FadeDelay
                                // 0.3 and 0.8 with time 0.5 gives a wait of 0.8 seconds.
                                delay = Mathf.Max(delay, obstacle.FadeDelay);
                                obstacle.FadeAndDestroy(false);
                            }
                        }

                        float wait = Mathf.Max(delay, time);

                        Coroutine routine = Coroutine.WaitForSeconds(wait, () =>
                        {
                            trickInstances.Remove(go);

                            UnityEngine.Object.Destroy(go);
                        });

                        // Each finished wait removes its own routine, and that is what lets the
                        // loop below end.
                        routine.OnJobComplete += (jInfo) =>
                        {
                            if (routines.Contains(routine))
                            {
                                routines.Remove(routine);
                            }
                        };

                        // A routine that is no longer running is not tracked, so the loop below
                        // never waits on it.
                        if (routine != null && routine.IsRunning)
                        {
                            routines.Add(routine);
                        }
                    }
                }

                while (routines.Count > 0)
                {
                    yield return null;
                }

                onComplete?.Invoke();
            }
        }

        public override AudienceBonusData GetAudienceBonus()
        {
            // This uses the collection's audience time, so Activate must have run first.
            float time = ObjectiveCollection.GetAudienceTime(false);
            return Trickset.GetAudienceBonus(time);
        }
    }
}
