/*
 * Data and a component that show feedback when an objective fails or completes. On success or
 * failure, the component spawns a pooled effect, plays a sound on failure, and asks the obstacle
 * to fade out.
 */
using UnityEngine;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Attributes;
using elbeRo.Platform;
using CYVATRA.UI;

namespace CYVATRA.Show.Tricks {
  /// <summary>
  /// Pairs a name with an integer audience bonus.
  /// </summary>
  public struct AudienceBonusData {
    public string name;
    public int bonus;
    public AudienceBonusData(string str, int i) {
      name = str;
      bonus = i; 
    }
  }

  [AddComponentMenu("CYVATRA/Show/Objective/ObjectiveEffects")]
  public class ObjectiveEffects : CachedMonoBehaviour {
    [SerializeField, Tooltip("The objective to observe. Can be left empty if objective is on same GameObject.")]
    protected Objective objective = null;
    [SerializeField] public GameObject successEffect = null;
    [SerializeField] public GameObject failEffect = null;
    [SerializeField] public Collider failShape = null;
    [SerializeField] public Collider successShape = null;

    /// <summary>
    /// Falls back to an Objective on this object, then to one on a parent. If none is found, no
    /// handlers are attached.
    /// </summary>
    protected override void Awake() {
      base.Awake();
      if (objective == null) {
        objective = GetComponent<Objective>();
      }
      if (!objective) {
        objective = GetComponentInParent<Objective>();
      }
      if (objective) {
        // Removing each handler before adding it keeps Awake and OnEnable from subscribing it
        // twice.
        objective.onObjectiveFailed -= OnFailed;
        objective.onObjectiveFailed += OnFailed;
        objective.onObjectiveCompleted -= OnCompleted;
        objective.onObjectiveCompleted += OnCompleted;
      }
    }

    protected override void OnEnable() {
      if (objective) {
        objective.onObjectiveFailed -= OnFailed;
        objective.onObjectiveFailed += OnFailed;
        objective.onObjectiveCompleted -= OnCompleted;
        objective.onObjectiveCompleted += OnCompleted;
      }
    }

    private void OnDisable() {
      if (objective) {
        objective.onObjectiveFailed -= OnFailed;
        objective.onObjectiveCompleted -= OnCompleted;
      }
    }

    /// <summary>
    /// The effect spawns at the shape's bounds centre, moved to its lowest z. Without a fail shape,
    /// the object's own collider is used, then the transform position.
    /// </summary>
    protected void OnFailed(Objective o) {
      if (failEffect) {
        Vector3 pos = cachedTransform.position;

        if (failShape) {
          pos = failShape.bounds.center;
          pos.z = failShape.bounds.min.z;
        }
        else if (GetComponent<Collider>() != null) {
          pos = GetComponent<Collider>().bounds.center;
          pos.z = GetComponent<Collider>().bounds.min.z;
        }
          

        GameObjectPool.Instantiate(failEffect, position: pos);
      }

      AudioManager.Play("fail");

      // Only an Obstacle on this same object is faded, with success false.
      Obstacle obstacle = GetComponent<Obstacle>();
      if (obstacle != null) {
        obstacle.FadeAndDestroy(false);
      }
      
    }

    /// <summary>
    /// Starts from the objective's effect position and overrides it only when a success shape is
    /// set. Unlike failure, no own-collider fallback is used.
    /// </summary>
    protected void OnCompleted(Objective o) {
      if (successEffect) {
        Vector3 pos = objective.GetEffectPosition();

        if (successShape) {
          pos = successShape.bounds.center;
          pos.z = successShape.bounds.min.z;
        }

        GameObjectPool.Instantiate(successEffect, position: pos);
      }

      // Prefers the Obstacle on the completed objective's object, then one on this object.
      Obstacle obstacle = o.GetComponent<Obstacle>();
      if (obstacle == null) {
        obstacle = GetComponent<Obstacle>();
      }
      if (obstacle != null) {
        obstacle.FadeAndDestroy(true);
      }
      
    }
  }

}
