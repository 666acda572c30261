/*
 * Drags the dolphin underwater with a spring joint: a kinematic helper object follows the first
 * touching finger, and a SpringJoint on that helper pulls the dolphin's rigidbody toward it.
 * Whenever buoyancy's submerged value is below 0.5, dragging stops and the inherited swipe control
 * runs Update and FixedUpdate instead. Start must run first because it creates the helper.
 * OnEnable subscribes to leaving water so the heading used to tilt the helper is recorded.
 */
using UnityEngine;
using System;
using CYVATRA.Events;
using CYVATRA.Game.Dolphin;

[Serializable]
public class DolphinJointControl : DolphinSwipeControl
{
	/// <summary>
	/// Exists only while a finger drags; it is added in StartDrag and destroyed in StopDrag or
	/// OnDestroy.
	/// </summary>
	SpringJoint joint;
	GameObject jointController;
	JointDrive driveWater;
	Quaternion startRotation;
	Vector3 startForward;
	public float damper = 0.7f;
	public float spring = 10f;
	public float maxForce = 1000f;
	/// <summary>
	/// -1 means no finger is dragging.
	/// </summary>
	int currentFinger = -1;



	protected void UpdateDrag()
	{
		// Only the first finger id is taken. StartDrag itself calls UpdateDrag, so on that frame
		// the helper is also positioned again by the loop below.
		if(currentFinger == -1 && InputHelper.TouchCount > 0)
		{
			foreach(int fingerId in InputHelper.FingerIds)
			{   
				StartDrag(fingerId);
				break;
			}
		}
		else if(InputHelper.TouchCount == 0)
		{
			StopDrag();
			return;
		}
		
		foreach(int id in InputHelper.FingerIds)
		{
			// If the tracked finger has lifted while other fingers remain, no id matches and the
			// helper keeps its last pose.
			if(id != currentFinger)
				continue;
			
			Vector3 target = GetWorldPosition(InputHelper.GetTouchLocation(currentFinger));
			target.z = 0f;
			
			Vector3 dir = target - controls.cachedTransform.position;
			dir.z = 0f;
			
			Quaternion rot = Quaternion.LookRotation(dir, controls.cachedTransform.up);
			jointController.transform.rotation = rot;
			jointController.transform.position = target;

			// Tilts the helper about the dolphin's right axis by the negative pitch captured at
			// drag start or on leaving water.
			jointController.transform.RotateAroundLocal(controls.cachedTransform.right, -startRotation.eulerAngles.x);
			break;
		}
	}

	void StartDrag(int fingerId)
	{
		currentFinger = fingerId;
		ClearSwipes();
		
		Vector3 target = GetWorldPosition(InputHelper.GetTouchLocation(currentFinger));
		target.z = 0f;

		startForward = controls.cachedTransform.forward;
		startForward.z = 0f;
		startRotation = Quaternion.LookRotation(startForward, controls.cachedTransform.up);
		jointController.transform.position = target;

		// A new joint is added for each drag. The connected body is the dolphin, so the spring
		// pulls it toward the helper within a 0.5 to 1 distance band.
		joint = jointController.AddComponent<SpringJoint>();
		
		joint.connectedBody = controls.GetComponent<Rigidbody>();
		joint.spring = spring;
		joint.damper = damper;
		joint.minDistance = 0.5f;
		joint.maxDistance = 1f;
		
		UpdateDrag();

		// The swim sound starts only when the dolphin is mostly submerged and the sound is not
		// already playing.
		if(controls.buoyancy.submerged > 0.5f && !controls.GetComponent<AudioSource>().isPlaying)
			controls.GetComponent<AudioSource>().Play();
	}
	
	void StopDrag()
	{
		if(joint)
		{
			GameObject.Destroy(joint, 0f);
			joint = null;
		}
		currentFinger = -1;
	}
	
	public override void Update()
	{
		// Below half submerged the joint is released and the swipe control drives the dolphin.
		if(controls.buoyancy.submerged < 0.5f)
		{
			StopDrag();
			base.Update();
		}
		else
		{
			UpdateDrag();
		}
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
	}
	
	public override void FixedUpdate(out Vector3 velocity, out Vector3 angularVelocity, out Quaternion look)
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		
		// The outputs are read before this step changes anything, so the underwater path reports
		// the velocities from before MovePosition.
		velocity = body.velocity;
		angularVelocity = body.angularVelocity;
		look = controls.lookRotation;
		
		if(controls.buoyancy.submerged < 0.5f)
		{
			base.FixedUpdate(out velocity, out angularVelocity, out look);
			return;
		}

		// Underwater the joint does the moving; this step only sets drag and pins z to 0.
		body.drag = 0.4f;
		look = controls.lookRotation;

		Vector3 newPos = body.position;
		newPos.z = 0f;

		body.MovePosition(newPos);
	}

	public override void Start()
	{
		base.Start();
		ConfigGlobals.Init();
		// Config values replace the inspector defaults.
		damper = ConfigGlobals.GetFloat(ControlGlobals.JointDamping);
		spring = ConfigGlobals.GetFloat(ControlGlobals.JointSpring);
		maxForce = ConfigGlobals.GetFloat(ControlGlobals.JointMaxForce);

		jointController = new GameObject("JointController");

		Rigidbody r = jointController.AddComponent<Rigidbody>();
		// Kinematic and free of gravity, so the helper moves only through the transform
		// assignments in UpdateDrag and is not pulled back by the joint.
		r.isKinematic = true;
		r.useGravity = false;
		
		r.constraints = RigidbodyConstraints.FreezePositionZ;

		driveWater = new JointDrive();
		driveWater.mode = JointDriveMode.Position;
		driveWater.positionDamper = damper;
		driveWater.positionSpring = spring;
		driveWater.maximumForce = maxForce * controls.GetComponent<Rigidbody>().mass;
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Subscribed here and removed in OnDisable, so no handler stays attached to the buoyancy
		// after disabling.
		controls.buoyancy.OnLeftWater += this.HandleLeftWater;
		controls.buoyancy.OnEnteredWater += this.HandleEnteredWater;
	}

	void HandleLeftWater ()
	{
		startForward = controls.cachedTransform.forward;
		startForward.z = 0f;
		startRotation = Quaternion.LookRotation(startForward, controls.cachedTransform.up);
	}

	void HandleEnteredWater()
	{
	}
	
	public override void OnDisable()
	{	
		base.OnDisable();
		controls.buoyancy.OnLeftWater -= this.HandleLeftWater;
		controls.buoyancy.OnEnteredWater -= this.HandleEnteredWater;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		if(joint)
			GameObject.Destroy(joint);
	}
	
	public override void OnPause(bool pause)
	{
		base.OnPause(pause);
		
		// Pausing releases the drag, so the joint does not stay attached while paused.
		if(pause)
		{
			StopDrag();
		}
	}
}
