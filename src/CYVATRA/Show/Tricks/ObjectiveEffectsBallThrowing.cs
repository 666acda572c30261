/*
 * Variant that always listens to the Objective on the direct parent of its transform, dropping
 * whatever the base class subscribed to.
 */
using UnityEngine;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks {
  [AddComponentMenu("CYVATRA/Show/Objective/ObjectiveEffectsBallThrowing")]
  public sealed class ObjectiveEffectsBallThrowing: ObjectiveEffects {
    protected override void Awake() {
      base.Awake();

      // Detaches from any objective the base Awake found, so events from it no longer trigger
      // effects.
      if (objective) {
        objective.onObjectiveFailed -= OnFailed;
        objective.onObjectiveCompleted -= OnCompleted;
      }

      // Requires a parent with an Objective; otherwise the following lines throw.
      objective = cachedTransform.parent.GetComponent<Objective>();

      objective.onObjectiveFailed -= OnFailed;
      objective.onObjectiveFailed += OnFailed;
      objective.onObjectiveCompleted -= OnCompleted;
      objective.onObjectiveCompleted += OnCompleted;
    }

  }

}
