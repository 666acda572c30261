using System;
using UnityEngine;

/// <summary>
/// One way of steering the dolphin (swipe, joint, follow touch, thumbstick). DolphinControls runs
/// the current scheme's messages and applies the velocities it computes.
/// </summary>
[Serializable]
public class ControlsScheme
{
	[NonSerialized]
	public DolphinControls controls;

	public virtual bool HasInput
	{
		get { return false; }
	}

	public virtual void Awake() { }

	public virtual void Start() { }

	public virtual void OnEnable() { }

	public virtual void OnDisable() { }

	public virtual void OnDestroy() { }

	public virtual void Update() { }

	public virtual void LateUpdate() { }

	public virtual void OnPause(bool pause) { }

	/// <summary>
	/// Leaves the body's velocities and the look rotation as they are.
	/// </summary>
	public virtual void FixedUpdate(out Vector3 velocity, out Vector3 angularVelocity, out Quaternion look)
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		velocity = body ? body.velocity : Vector3.zero;
		angularVelocity = body ? body.angularVelocity : Vector3.zero;
		look = controls.lookRotation;
	}
}
