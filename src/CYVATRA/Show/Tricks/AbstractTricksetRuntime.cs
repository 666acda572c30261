/*
 * This is a per-play wrapper around a trickset asset: it owns the scene root the trickset is built
 * under and the ObjectiveCollection that tracks its goals. Instantiate creates an empty root named
 * after the trickset and then runs the subclass's build coroutine. Activate must follow, since it
 * gathers objectives from what was built. DestroyTricks runs the subclass's teardown coroutine and
 * only then destroys the root. The bool operators let a runtime be tested like a Unity object, as
 * in if (runtime).
 */
using elbeRo.General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Show.Tricks
{
    public abstract class AbstractTricksetRuntime : IDisposable
    {
        public virtual List<Objective> Objectives
        {
            get
            {
                // Before Instantiate, or once the root is gone, there is nothing to search, so
                // null is returned; inactive children are included in the search.
                if (!TricksetRoot) return null;
                return TricksetRoot.GetComponentsInChildren<Objective>(true)
                    .ToList();
            }
        }

        public AbstractTrickset Trickset { get; protected set; }

        public Transform TricksetRoot { get; protected set; }

        public ObjectiveCollection ObjectiveCollection { get; private set; }

        /// <summary>
        /// ObjectiveCollection is only set by Activate and is cleared by Dispose, so IsFinished can
        /// only be read between those calls.
        /// </summary>
        public virtual bool IsFinished => ObjectiveCollection.IsCompleted;

        public virtual bool IsDestroyed => TricksetRoot == null;

        public virtual bool ShouldSpawnBonusFish => true;

        public AbstractTricksetRuntime(AbstractTrickset trickset)
        {
            this.Trickset = trickset;
        }

        public void Instantiate(bool tween, Action onComplete=null)
        {
            InstantiateRoot();
            Coroutine.Create(InstantiateTricksetInternal(tween, onComplete), true);
        }

        protected abstract IEnumerator InstantiateTricksetInternal(bool tween, Action onComplete);

        public virtual void Activate(float audienceTimeBonus)
        {
            ObjectiveCollection = new ObjectiveCollection();
            ObjectiveCollection.AddObjectives(this.Objectives);
            ObjectiveCollection.TimeBonus = Trickset.TimeBonus;
            ObjectiveCollection.Activate(audienceTimeBonus);
        }

        public void DestroyTricks(bool tween, float time)
        {
            // The root is destroyed only after the subclass signals completion, so child teardown
            // effects can play out first.
            Coroutine.Create(DestroyTricksetInternal(tween, time, () =>
            {
                // Destroy the root object
                UnityEngine.Object.Destroy(TricksetRoot.gameObject);
                TricksetRoot = null;
            }), true);
        }

        protected abstract IEnumerator DestroyTricksetInternal(bool tween, float time, Action onComplete);

        protected void InstantiateRoot()
        {
            GameObject go = new GameObject(Trickset.name);
            this.TricksetRoot = go.transform;
        }

        public virtual void Dispose()
        {
            ObjectiveCollection = null;

            if (TricksetRoot)
            {
                GameObject.Destroy(TricksetRoot.gameObject);
            }
        }

        public abstract AudienceBonusData GetAudienceBonus();

        public static implicit operator bool(AbstractTricksetRuntime obj)
        {
            // With no == overload in this class, this is a plain reference null check.
            return !(obj == null);
        }
        public static bool operator true(AbstractTricksetRuntime obj)
        {  //override true
            return !(obj == null);
        }
        public static bool operator false(AbstractTricksetRuntime obj)
        {  //override false
            return (obj == null);
        }
    }
}
