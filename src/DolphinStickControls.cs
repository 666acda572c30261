/*
 * Moves the dolphin with the first virtual thumbstick. A force proportional to the stick position
 * is applied 1.3 units ahead along the body, and it grows with submersion. Out of water a torque
 * aligns the nose with the velocity. Every step z is pinned to 0, and LateUpdate caps speed at
 * MaxSpeed.
 */
using UnityEngine;
using System;

[Serializable]
public class DolphinStickControls : ControlsScheme
{	
    public float multiplier = 100f;
	public DolphinStickControls() : base() { }
	public override void Start ()
	{
	}

	public override bool HasInput
	{
		get
		{
			return VirtualThumbstick.enumeratedJoysticks && VirtualThumbstick.joysticks.Length > 0;
		}
	}

	public override void FixedUpdate (out Vector3 velocity, out Vector3 angularVelocity, out Quaternion look)
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		
		if(VirtualThumbstick.enumeratedJoysticks && VirtualThumbstick.joysticks.Length > 0)
		{
            // For example, multiplier 100 and submerged 0.5 give 40 + 50 = 90.
            float forceMod = 40 + (multiplier * controls.buoyancy.submerged);
            Vector3 pos = body.position + (body.rotation * new Vector3(0f, 0f, 1.3f));
			body.AddForceAtPosition((VirtualThumbstick.joysticks[0].position * forceMod), pos);
		}

		if(controls.buoyancy.submerged <= 0f)
		{
			Vector3 relativeDirection = body.velocity.normalized; 
			Vector3 relativeUp = controls.cachedTransform.forward; 
			// The cross product of the forward axis and the travel direction is a torque axis that
			// turns forward toward the direction of travel.
			body.AddTorque(Vector3.Cross(relativeUp, relativeDirection) * 20f);
		}

		angularVelocity = body.angularVelocity;
		velocity = body.velocity;
		look = controls.lookRotation;

        Vector3 newPos = body.position;
        newPos.z = 0f;

        // Pinning z to 0 keeps the dolphin on the play plane.
        body.MovePosition(newPos);
	}

	public override void OnPause (bool pause)
	{
	}

	public override void Update ()
	{
	}

	public override void LateUpdate ()
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		body.velocity = Vector3.ClampMagnitude(body.velocity, controls.MaxSpeed);
	}

	public override void Awake ()
	{
	}

	public override void OnEnable ()
	{
	}

	public override void OnDisable ()
	{
	}

	public override void OnDestroy ()
	{
	}
}
