/*
 * After the first physics step, pushes the dolphin sideways with an acceleration of 500 if its
 * collider bounds overlap this net's. Plays the "hitnet" sound on any collision.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Audio;
    using elbeRo.Singleton;
    using CYVATRA.Game.Dolphin;
    using System.Collections;
    using UnityEngine;

    [AddComponentMenu("CYVATRA/Show/HitNet")]
    public sealed class HitNet : elbeRo.General.CachedMonoBehaviour
    {
        private IEnumerator Start()
        {
            // Waiting one fixed update lets the bounds be compared after a physics step.
            yield return new WaitForFixedUpdate();
            Dolphin dolphin = MonoBehaviourSingleton<Dolphin>.Instance;
            if (dolphin)
            {
                // Example: net x 3 and dolphin x 5 give -2, so the dolphin is pushed right, away
                // from the net.
                if (GetComponent<Collider>().bounds.Intersects(dolphin.GetComponent<Collider>().bounds))
                {
                    // Pushes the dolphin sideways away from the spawned net, away from its centre's x
                    // side.
                    dolphin.GetComponent<Rigidbody>().AddForce(((cachedTransform.position - dolphin.cachedTransform.position).x > 0 ? Vector3.left : Vector3.right) * 500, ForceMode.Acceleration);
                }
            }
        }

        private void OnCollisionEnter()
        {
            AudioManager.Play("hitnet");
        }
    }
}
