/*
 * Breaks a barrel when a rigidbody on a target layer hits it fast enough. It plays a sound, spawns
 * a pooled explosion effect, completes the optional Objective and destroys itself.
 */
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.Physics;
using elbeRo.Utilities;
using CYVATRA.Game.Dolphin;
using elbeRo.Audio;
using elbeRo.Pooling;

namespace CYVATRA.Show.Tricks.World8
{
  public sealed class BarrelWorld8 : CachedMonoBehaviour
  {
    [SerializeField] private LayerMask targetLayerMask;
    [SerializeField] private Objective objective;
    [SerializeField] private GameObject explosionEffect;

    /// <summary>
    /// Called when the object collides with another object.
    /// </summary>
    /// <param name="collision">Collision data for this event.</param>
    private void OnCollisionEnter(Collision collision)
    {
        if (LayerMaskUtility.ContainsLayer(targetLayerMask, collision.gameObject.layer) && collision.gameObject.GetComponent<Rigidbody>())
        {
            // A squared speed above 1 means faster than 1 unit per second. Slower hits on the same
            // layers leave the barrel intact.
            if (collision.gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > 1f)
            {
                AudioManager.Play("barrel");
                GameObjectPool.Instantiate(explosionEffect, null, transform.position, default, default);
                if (objective)
                {
                    objective.SetCompleted(Dolphin.Instance);
                }
                Destroy(gameObject);
            }
        }
    }
  }
}
