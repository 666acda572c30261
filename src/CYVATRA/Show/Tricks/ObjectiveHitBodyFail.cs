/*
 * Obsolete component that plays the hit-fail sound when a collision happens while its objective is
 * active. An empty tag matches any collider; otherwise the tag must match.
 */
using System;
using UnityEngine;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks {
  [Obsolete]
  [RequireComponent(typeof(Rigidbody), typeof(Objective))]
  [AddComponentMenu("CYVATRA/Show/Objective/ObjectiveHitBodyFail")]
  public sealed class ObjectiveHitBodyFail: CachedMonoBehaviour {
    
    private Objective objective;
    [SerializeField, Tag] public string targetTag = "Untagged";

    /// <summary>
    /// The objective is fetched in Start, so collisions before Start play no sound.
    /// </summary>
    private void Start() {
      objective = GetComponent<Objective>();
    }

    private void OnCollisionEnter(Collision collision) {
      if (objective && objective.IsActive) {
        if (string.IsNullOrEmpty(targetTag) || collision.collider.CompareTag(targetTag)) {
          AudioManager.Play("hit_fail");
        }
      }
    }

  }

}
