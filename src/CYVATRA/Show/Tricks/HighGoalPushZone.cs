/*
 * At Awake, adds a TriggerDelegate to the assigned player trigger. For each TriggerStay of a
 * collider in playerLayer, it pushes that collider's rigidbody upward and against this object's
 * right axis in x.
 */
namespace CYVATRA.Show.Tricks
{
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Show/Objective/HighGoalPushZone")]
    public sealed class HighGoalPushZone : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField] Collider playerTrigger;
        [SerializeField] LayerMask playerLayer;

        [SerializeField] float pushForce = 100f;

        protected override void Awake ()
        {
            base.Awake();

            if (this.playerTrigger != null)
            {
                var collisionDelegate = this.playerTrigger.gameObject.AddComponent<elbeRo.Physics.TriggerDelegate>();
                collisionDelegate.ignoreTrigger = false;
                collisionDelegate.targetLayerMask = playerLayer;
                collisionDelegate.hideFlags = HideFlags.NotEditable;
                collisionDelegate.TriggerStay += TargetStay;
            }
        }

        void TargetStay(Collider thisCollider, Collider other)
        {
            // Example: right (1,0,0) and pushForce 100 give force (-100, 100, 0); the z component
            // is always 0. The colliding object needs a Rigidbody.
            other.GetComponent<Rigidbody>().AddForce(new Vector3(cachedTransform.right.x * -1, 1f, 0) * pushForce);
        }
    }
}
