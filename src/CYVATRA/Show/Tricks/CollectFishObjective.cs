namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using CYVATRA.Game.Dolphin;
    using UnityEngine;

    /// <summary>
    /// Completes an objective when a game object with the given tag enters the trigger.
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/CollectFishObjective")]
    public sealed class CollectFishObjective : MonoBehaviour
    {
        /// <summary>
        /// The objective to complete
        /// </summary>
        [SerializeField]
        private Objective targetObjective;

        /// <summary>
        /// The tag the colliding game object should have
        /// </summary>
        [SerializeField]
        [Tag]
        private string targetTag = "Player";

        /// @copydoc elbeRo::General::CachedMonoBehaviour::OnTriggerEnter
        private void OnTriggerEnter(Collider other)
        {
            // Only an active objective completes; the trigger object is destroyed so it fires
            // once.
            if (this.targetObjective && other.gameObject.CompareTag(this.targetTag) && this.targetObjective.IsActive)
            {
                this.targetObjective.SetCompleted(Dolphin.Instance);
                GameObject.Destroy(this.gameObject);
            }
        }
    }
}
