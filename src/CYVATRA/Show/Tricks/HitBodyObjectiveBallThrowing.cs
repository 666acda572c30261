/*
 * Counts hits like its base class but always takes the Objective from the parent transform,
 * replacing whatever the base Awake found.
 */
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/Objective/HitBodyObjectiveBallThrowing")]
    public sealed class HitBodyObjectiveBallThrowing : HitBodyObjective
    {
        protected override void Awake()
        {
            base.Awake();
            objective = cachedTransform.parent.GetComponent<Objective>();
        }
    }
}
