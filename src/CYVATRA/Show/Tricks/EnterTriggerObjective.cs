/*
 * Completes the sibling Objective when a collider with the configured tag enters this object's
 * trigger while the objective is active. It credits the dolphin singleton, then sends
 * "OnEnterTriggerObjective" with the entering object to the other components on this GameObject.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using elbeRo.General;
    using CYVATRA.Game.Dolphin;
    using UnityEngine;

    [RequireComponent(typeof(Objective))]
    [AddComponentMenu("CYVATRA/Show/Objective/EnterTriggerObjective")]
    public sealed class EnterTriggerObjective : CachedMonoBehaviour
    {
        [SerializeField] Objective objective;
        [SerializeField, Tag] string targetTag = "Player";

        private void Start()
        {
            // Keeps an objective assigned in the inspector and falls back to the required sibling
            // only when none was set.
            if (objective == null)
            {
                objective = GetComponent<Objective>();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (objective && objective.IsActive)
            {
                // An empty tag accepts every collider.
                if (string.IsNullOrEmpty(this.targetTag) || other.CompareTag(this.targetTag))
                {
                    objective.SetCompleted(Dolphin.Instance);
                    SendMessage("OnEnterTriggerObjective", other.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
