/*
 * When a Player-tagged collider hits the ball while it is not flying, the ball unfreezes, gets
 * spin about the contact normal and is redirected along that normal. It then looks for the
 * matching target in `targets` closest in angle to the normal. If one is found and the hit is fast
 * enough, `AimForPosition` and `BallisticVelocity` replace the redirect with an arc onto the
 * target, and `StartFollow` may run with the estimated flight time. With `freezeUntilTouched`, the
 * body is made kinematic on enable and on `DoReset`, and the first player touch releases it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

[AddComponentMenu("CYVATRA/Show/Objective/BalisticBall")]
public class BallisticBall : PhysicsBall
{

    /// <summary>
    /// Keeps the rigidbody kinematic until a player touch. `OnEnable` and `DoReset` apply it, and
    /// `OnCollisionEnter` clears it.
    /// </summary>
    [SerializeField]
    protected bool freezeUntilTouched = false;
    [SerializeField]
    protected bool slowMotionOnLastOnly = false;

    [SerializeField]
    protected TargetType targetType;

    public float torque = 200f;
	public float maxAngleToTarget = 90f;
    /// <summary>
    /// Measured from straight down, so 135 rejects targets within 45 degrees of straight up.
    /// </summary>
    public float deadzoneAngle = 135f;
    public float targetFlightAngle = 60f;
    public float heightDifferenceWeight = 1f;

    private Rigidbody body;

    protected override void OnEnable()
    {
        base.OnEnable();
        body = GetComponent<Rigidbody>();
        if (freezeUntilTouched && body != null)
        {
            body.isKinematic = true;
        }
    }

    void OnCollisionEnter( Collision collision )
    {
        Collider collider = collision.collider;
        AudioManager.Play("touchball");
        
        if ( !isFlying && collider.CompareTag("Player") )
        {
            if (body != null)
            {
                body.isKinematic = false;
            }
            Vector3 normal = collision.contacts[0].normal; // Use the deflection normal to create a spin effect at the player
            GetComponent<Rigidbody>().AddTorque(normal * torque);
            
			float speed = collider.attachedRigidbody.velocity.magnitude; // Maintain existing speed and direction
			// The player's speed is scaled by the cosine between the normal and the player's
			// direction. At speed 4 and a dot of 0.5, the ball leaves at 2 along the normal, and a
			// negative dot reverses it.
			Vector3 velocity = normal * speed * Vector3.Dot( normal, collider.attachedRigidbody.velocity.normalized );

			if( targets != null ) {
                BalisticBallTarget target = null;
                float bestAngle = float.MaxValue;
                Vector3 bestDirection = Vector3.zero;

                foreach (var finalTarget in targets)
                {
                    // `TargetType.All` accepts every target, and any other value keeps only
                    // targets of that exact type.
                    if (targetType != TargetType.All && finalTarget.TargetType != targetType) continue;

                    Vector3 dir = finalTarget.cachedTransform.position - cachedTransform.position; // Find direction to target
                    dir.Normalize();

                    float angle = Vector3.Angle(normal, dir); // Compare direction to the deflection normal
                    float angleToDown = Vector3.Angle(Vector3.down, dir);

                    // The angle to the normal must be within `maxAngleToTarget`, and the target
                    // must be outside the upward dead zone. Among those, the smallest angle wins.
                    if (angle < maxAngleToTarget && angleToDown < deadzoneAngle && angle < bestAngle)
                    {
                        target = finalTarget;
                        bestAngle = angle;
                        bestDirection = dir;
                    }
                }

                if (target)
                {
                    float flightTime = 0;
                    // If aiming fails, `velocity` keeps the plain deflection computed above.
                    if (AimForPosition(target, bestDirection, speed, targetFlightAngle, heightDifferenceWeight, ref flightTime, ref velocity))
                    {
                        var barrelTarget = target.GetComponent<CYVATRA.Tricks.World8.MultiplePassTriggerObjective>();
                        barrelTarget = barrelTarget != null ? barrelTarget : target.GetComponentInParent<CYVATRA.Tricks.World8.MultiplePassTriggerObjective>();
                        // A `MultiplePassTriggerObjective` on the target or a parent ignores this
                        // flag and follows only when `IsLastBall` is true.
                        bool allowSlowmo = (!slowMotionOnLastOnly || targets.Count <= 1);
						if( barrelTarget )
                        {
							if( barrelTarget.IsLastBall() ) {
								StartFollow( flightTime );
							}
						}
						else if( allowSlowmo ) {
							StartFollow( flightTime );
						}
					}
				}
            }

			// Runs on every player touch, overriding the physics response with either the
			// deflection or the aimed arc.
			GetComponent<Rigidbody>().velocity = velocity;
        }
    }

    protected virtual bool AimForPosition( BalisticBallTarget target, Vector3 targetDir, float velocityMagnitude, float flightAngle, float heightDifferenceWeight, ref float flightTime, ref Vector3 velocity)
	{
        // Find the angle to the target from forward
        float angle = Vector3.Angle(target.cachedTransform.TransformDirection(target.opening.normalized), targetDir);
        // Folds the angle into 0–90, so an opening facing away counts like one facing toward the
        // ball.
        if (angle > 90)
        {
            // Flip the angle from the minus side
            angle = 180 - angle;
        }

        // The launch angle is the opening angle plus 10, limited to between 1 and the requested
        // angle. An opening angle of 30 gives 40, while 70 gives 80, which with 60 requested
        // becomes 60.
        flightAngle = Mathf.Clamp(angle + 10f, 1, flightAngle);
        Debug.DrawRay(cachedTransform.position, Quaternion.AngleAxis(flightAngle, Vector3.forward) * Vector3.up, Color.yellow, 10f);

        Vector3 vel = BallisticVelocity(target.cachedTransform.position, flightAngle, heightDifferenceWeight);
        
        // Accepts the shot when the hit speed is at least about 0.354 of the needed speed. For a
        // needed speed of 10, 100 × 0.125 = 12.5, so the hit speed must reach about 3.54.
        if (velocityMagnitude * velocityMagnitude >= vel.sqrMagnitude * 0.125f )
        {
            velocity = vel;
            float dist = (target.cachedTransform.position - cachedTransform.position).magnitude;
            // Estimated as three times straight-line distance over launch speed, so 10 units at
            // speed 10 gives 3.
            flightTime = (dist * 3) / velocity.magnitude;
            return true;
        }

		return false;
	}

    Vector3 BallisticVelocity(Vector3 target, float angle, float heightDifferenceWeight = 1f)
    {
        Vector3 direction = target - cachedTransform.position; // get target direction
        float yOffset = direction.y;
        direction.y = 0; // retrieve the XZ direction and distance
        float xDistance = direction.magnitude;

        float ang = angle * Mathf.Deg2Rad; // get projectile velocity in flat xz space

        float tanAngle = Mathf.Tan(ang);
        // Gives the flat direction an elevation equal to the launch angle.
        direction.y = xDistance * tanAngle;
        // Height difference is folded into an effective range: 10 flat units, 2 higher, at 45
        // degrees becomes 12.
        xDistance += (yOffset * heightDifferenceWeight) / tanAngle;

        // Inverts the range formula R = v² sin 2θ / g. With R 12, θ 45 and g 9.81, speed is
        // sqrt(117.7) ≈ 10.85.
        float speed = Mathf.Sqrt((xDistance * Physics.gravity.magnitude) / Mathf.Sin(2 * ang)); // calculate velocity       
        return speed * direction.normalized;
    }

    public override void DoReset()
    {
        base.DoReset();
        if (freezeUntilTouched && body != null)
        {
            body.isKinematic = true;
        }
    }
}
