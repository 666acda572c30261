/*
 * Pushes the dolphin toward the point under the first tracked finger. Each FixedUpdate projects
 * the touch onto the z = 0 plane and applies a force toward it ahead of the body's center,
 * stronger the more submerged the dolphin is. Out of water a torque turns the nose along the
 * velocity, z is pinned to 0, and LateUpdate caps speed at MaxSpeed.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowTouch : ControlsScheme
{
	Vector3 target;
	/// <summary>
	/// The plane through the origin facing -z is the z = 0 plane the dolphin moves on.
	/// </summary>
	Plane movePlane = new Plane(Vector3.back, Vector3.zero);
	
	int currentFinger = -1;
	public FollowTouch() : base() { }
	
	
	public override void Start ()
	{
	}
	
	public override bool HasInput
	{
		get
		{
			return InputHelper.IsInputAvailable();
		}
	}

	public override void FixedUpdate (out Vector3 velocity, out Vector3 angularVelocity, out Quaternion look)
	{
		bool tracked = false;
		// If the tracked finger has lifted, the id is reset so the first remaining finger is
		// picked below.
		foreach(int fingerId in InputHelper.FingerIds)
			tracked |= fingerId == currentFinger;
		if(!tracked)
			currentFinger = -1;
		
		// Sets the current finger id to the first one
		if(InputHelper.TouchCount > 0 && currentFinger == -1)
		{
			foreach(int fingerId in InputHelper.FingerIds)
			{
				currentFinger = fingerId;
				break;
			}
		}
		
		Rigidbody body = controls.GetComponent<Rigidbody>();
		
		foreach(int fingerId in InputHelper.FingerIds)
		{
			if(currentFinger != fingerId)
				continue;
			
			Vector2 touch = InputHelper.GetTouchLocation(fingerId);
			Ray r = Camera.main.ScreenPointToRay(touch);
			
			float enter = 0f;
			if(movePlane.Raycast(r, out enter))
			{
				// If the ray misses the plane, target keeps the last hit point.
				target = r.origin + r.direction * enter;
			}
			
			// For example, submerged 0.5 gives 40 + 110 = 150.
			float forceMod = 40 + (220 * controls.buoyancy.submerged);
            // The force is applied 1.3 units along the body's forward, so the push also turns the
            // nose toward the target.
            Vector3 pos = body.position + (body.rotation * new Vector3(0f, 0f, 1.3f));
			body.AddForceAtPosition(((target - controls.GetComponent<Rigidbody>().position).normalized * forceMod), pos);
			break;
		}
		
		if(controls.buoyancy.submerged <= 0f)
		{
			Vector3 relativeDirection = body.velocity.normalized; 
			Vector3 relativeUp = controls.cachedTransform.forward; 
			body.AddTorque(Vector3.Cross(relativeUp, relativeDirection) * 20f);
		}
		
		angularVelocity = body.angularVelocity;
		velocity = body.velocity;
		look = controls.lookRotation;
		
		Vector3 newPos = body.position;
		newPos.z = 0f;
		
		body.MovePosition(newPos);
	}
	
	public override void OnPause(bool pause)
	{
	}
	
	public override void Update()
	{
	}
	
	public override void LateUpdate()
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		body.velocity = Vector3.ClampMagnitude(body.velocity, controls.MaxSpeed);
	}
	
	public override void Awake ()
	{
	}
	
	public override void OnEnable()
	{
	}
	
	public override void OnDisable()
	{
	}
	
	public override void OnDestroy()
	{	
	}
}
