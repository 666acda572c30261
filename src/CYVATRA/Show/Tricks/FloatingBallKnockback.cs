/*
 * Each time something collides with this ball, pushes the ball along the collision's relative
 * velocity direction with a force of mass times knockbackForce.
 */
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    using elbeRo.General;

    public sealed class FloatingBallKnockback : CachedMonoBehaviour
    {
        [SerializeField] float knockbackForce = 750;

        public void OnCollisionEnter(Collision collision)
        {
            GetComponent<Rigidbody>().AddForce(collision.relativeVelocity.normalized * GetComponent<Rigidbody>().mass * knockbackForce);
        }
    }
}
