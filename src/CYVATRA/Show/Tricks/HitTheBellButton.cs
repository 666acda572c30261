/*
 * Detects a tagged body landing on this button and passes its downward speed to the
 * HitTheBellObjective on the direct parent, which decides whether the bell is rung. Start must run
 * first, because it reads the parent objective and copies its minimum hit velocity for the
 * button's own strength test. A downward press faster than that minimum fades the parent
 * obstacle's indicator and sinks the button 0.5 units, where it stays. A weaker press dips it 0.25
 * units and then raises it again.
 */
using UnityEngine;
using elbeRo.Attributes;
using UnityEngine.Serialization;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// A button on the side of the bell, hitting it triggers some action from the HitTheBellObjective.
    /// </summary>
    public sealed class HitTheBellButton : elbeRo.General.CachedMonoBehaviour
    {
        private HitTheBellObjective hitTheBell;
        private Obstacle obstacle;

        [SerializeField, Tag]
        private string targetTag = "Player";

        //taken from the HitTheBellObjective on Start
        private float minHitVelocity = -1;

        void Start()
        {
            // The direct parent must carry a HitTheBellObjective, because the next line reads from
            // it with no check.
            hitTheBell = gameObject.transform.parent.GetComponent<HitTheBellObjective>();
            minHitVelocity = hitTheBell.MinHitVelocity;
            obstacle = GetComponentInParent<Obstacle>();
        }

        void OnTriggerEnter(Collider other)
        {
            // Touches are ignored while the objective is inactive or while a press is still
            // animating. Running is set by the objective's MoveBallUp.
            if (hitTheBell && hitTheBell.IsActive && !hitTheBell.Running)
            {
                if (other.CompareTag(targetTag))
                {
                    // Scaling by Vector3.up keeps only the vertical part, e.g. velocity (4, -12,
                    // 1) becomes (0, -12, 0).
                    Vector3 scaledVelocity = Vector3.Scale(other.attachedRigidbody.velocity, Vector3.up);
                    hitTheBell.ButtonPressed(scaledVelocity);
                    
                    // This repeats the objective's own test. With a minimum of 10, a y of -12
                    // gives 144 > 100, so it counts as a winning hit; comparing squares avoids a
                    // square root.
                    if (scaledVelocity.y < 0 && scaledVelocity.sqrMagnitude > minHitVelocity * minHitVelocity)
                    {
                        if (obstacle && obstacle.indicator)
                        {
                            obstacle.indicator.FadeAndDestroy(0);
                        }
                        
                        // A winning hit leaves the button pressed down for good.
                        Go.to(transform, 0.25f, new GoTweenConfig()
                            .position(new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z))
                        );
                    }
                    else
                    {
                        Go.to(transform, 0.25f, new GoTweenConfig()
                            .position(new Vector3(transform.position.x, transform.position.y - 0.25f, transform.position.z))
                            .onComplete((tween) => {
                                // This position is read when the first tween completes, so it
                                // starts from the lowered spot and returns the button to its
                                // original height.
                                Go.to(transform, 0.25f, new GoTweenConfig()
                                    .position(new Vector3(transform.position.x, transform.position.y + .25f, transform.position.z)));
                            })
                        );
                    }
                }
            }
        }
    }
}
