/*
 * Calls `DoReset` on any activated `PhysicsBall` whose collider enters this object's trigger. The
 * trigger is reported through the required `TriggerDelegate`, which `Awake` subscribes to.
 */
using UnityEngine;
using CYVATRA.Tricks.World8;
using elbeRo.Physics;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

[AddComponentMenu("CYVATRA/Show/Objective/BallisticBallDeadzone")]
[RequireComponent(typeof(TriggerDelegate))]
public sealed class BallisticBallDeadzone : CachedMonoBehaviour
{

    protected override void Awake() {
        base.Awake();
        TriggerDelegate triggerDelegate = GetComponent<TriggerDelegate>();
        triggerDelegate.TriggerEnter += HandleTriggerTriggerEnter;
    }

    void HandleTriggerTriggerEnter(Collider trigger, Collider other)
    {
        var physicsBall = other.GetComponent<PhysicsBall>();
        // Inactive balls and colliders without a `PhysicsBall` are ignored.
        if (physicsBall && physicsBall.IsActivate)
        {
            physicsBall.DoReset();
        }
    }
}
