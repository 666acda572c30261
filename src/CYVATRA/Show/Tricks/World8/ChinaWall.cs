/*
 * Attaches a CollisionDelegate to the assigned wall collider in Awake, filtered by the wall layer
 * mask. Its collision enter and exit events go to this component's handlers. Without a wall
 * collider nothing is subscribed.
 */
using UnityEngine;
using elbeRo;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.Physics;
using elbeRo.Utilities;

namespace CYVATRA.Show.Tricks.World8
{
  public sealed class ChinaWall : CachedMonoBehaviour
  {
    [SerializeField] private Collider wallCollider;
    [SerializeField] private LayerMask wallLayerMask;

    protected override void Awake()
    {
        base.Awake();

       // Wall event

       if (wallCollider != null)
       {
         CollisionDelegate collisionDelegate = wallCollider.gameObject.AddComponent<CollisionDelegate>();
         collisionDelegate.targetLayerMask = wallLayerMask;
         collisionDelegate.hideFlags = HideFlags.NotEditable;
         collisionDelegate.CollisionEnter += HandlePlayerCollisionEnter;
         collisionDelegate.CollisionExit += HandlePlayerCollisionExit;
       }
    }
    private void HandlePlayerCollisionEnter(Collision collision)
    {
    }

    private void HandlePlayerCollisionExit(Collision collision)
    {
    }
  }
}
