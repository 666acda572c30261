/*
 * Turns screen swipes into forces on the dolphin's rigidbody. Each Update, UpdateSwipe gives every
 * active swipe a pooled trail object and measures that finger's world-space speed. Update averages
 * those speeds into swipeSpeed and sets swipeState. FixedUpdate scales swipeSpeed into a force:
 * underwater it pushes with the water settings. Out of water it drives the DoubleJump power-up,
 * re-arms it, or applies weaker air control. ClearSwipes resets all swipe state and runs on
 * disable, on pause and from subclasses.
 */
using UnityEngine;
using elbeRo.Input;
using CYVATRA.Game.Dolphin;
using CYVATRA.Tutorial;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using CYVATRA.PowerUp;
using elbeRo.Pooling;
using elbeRo.Audio;

[Serializable]
public class DolphinSwipeControl : ControlsScheme
{
	protected SwipeInput swipeInput = new SwipeInput();
	
	protected Vector3 swipeSpeed;
	
	protected SwipeState swipeState;
	
	SwipeState lastSwipeState;
	
	// this is used for the trail scale when you swipe
	protected Stack<ExtendedTrailRenderer> trailCache = new Stack<ExtendedTrailRenderer>();
	
	/// <summary>
	/// Holds the trail that follows each finger id. An entry is removed once its swipe ends or
	/// lasts longer than swipeLength.
	/// </summary>
	protected Dictionary<int, ExtendedTrailRenderer> activeTrails = new Dictionary<int, ExtendedTrailRenderer>();
	
	/// <summary>
	/// Holds the world velocity for each finger; its key count is what HasInput reports.
	/// </summary>
	protected Dictionary<int, Vector3> swipeWorldVelocities = new Dictionary<int, Vector3>();
	
	// for the little trail in the water
	public GameObject SwipeTrailPrefab;
	
	/// <summary>
	/// Finger ids are collected during the trail loop and removed afterward, because the dictionary
	/// cannot change while it is being enumerated.
	/// </summary>
	List<int> removeTrails = new List<int>();
	
	protected float m_startLineWidth;
	
	protected float m_endLineWidth;

	/// <summary>
	/// Every trail object taken from the pool, so ReturnAllTrailsToPool can return them even while
	/// they sit in trailCache.
	/// </summary>
	List<GameObject> trailInstances = new List<GameObject>();

	public override bool HasInput
	{
		get
		{
			return swipeWorldVelocities.Keys.Count > 0;
		}
	}

	protected Vector3 GetWorldPosition(Vector2 screenPos)
	{
		// The depth is the camera-to-dolphin distance, so the touch maps to a point at the
		// dolphin's distance from the camera.
		return Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, (Camera.main.transform.position - controls.cachedTransform.position).magnitude));
	}
	
	protected virtual void UpdateSwipe()
	{
		foreach(Swipe swipe in SwipeManager.Swipes)
		{
			int fingerId = swipe.FingerId;
			
			// has a trail for this finger?
			if(!activeTrails.ContainsKey(fingerId))
			{
				ExtendedTrailRenderer trail = null;
				
				// should update or create new?
				if(trailCache.Count > 0)
				{
					// Cached trails are reused before another object is drawn from the pool.
					trail = trailCache.Pop();
				}
				else
				{
					// create new
					GameObject go = GameObjectPool.Instantiate(SwipeTrailPrefab);
					trail = go.GetComponent<ExtendedTrailRenderer>();
					trailInstances.Add(go);
				}
				
				// update
				trail.cachedTransform.localPosition = GetWorldPosition(swipe.Position);
				trail.Reset();
				trail.emit = true;
				
				activeTrails[fingerId] = trail;

				if(controls.buoyancy.submerged > 0.5f)
				{
					// play trail sound
					AudioSource trailSource = controls.GetComponent<AudioSource>();
					if(!trailSource.isPlaying)
					{
						trailSource.volume = AudioManager.GetVolume(AudioManager.sfxCategoryId, true);
						trailSource.Play();
					}
				}
			}
		}
		
		foreach(KeyValuePair<int, ExtendedTrailRenderer> kvp in activeTrails)
		{
			ExtendedTrailRenderer trail = kvp.Value;
			int fingerId = kvp.Key;
			Swipe swipe = SwipeManager.GetSwipe(fingerId);
			
			if(swipe != null)
			{
				float speed = swipeInput.swipeLength;
				
				// update
				if(swipe.Duration < speed)
				{
					// update width
					if(trail.activeTrail != null)
					{
						// scale from 0 to line width with swipe duration using swipe length
						float trailFactor = (Time.time - swipe.StartTime) / swipeInput.swipeLength;
						
						// The eased amount is subtracted from the prefab width, so the trail thins
						// as the swipe ages; with swipeLength 0.5 and 0.25 s elapsed, trailFactor
						// is 0.5.
						float startWidth = Easing.outQuad(swipe.Duration, 0f, m_startLineWidth * trailFactor, speed);
						float endWidth = Easing.outQuad(swipe.Duration, 0f, m_endLineWidth * trailFactor, speed);
						trail.activeTrail.startWidth = m_startLineWidth - startWidth;
						trail.activeTrail.endWidth = m_endLineWidth - endWidth;
					}
					
					swipeWorldVelocities[fingerId] = Vector3.zero;
					
					Vector3 currentPos = trail.cachedTransform.position;
					
					Vector3 newPos = GetWorldPosition(swipe.Position);
					
					// For example, the trail moving 0.2 units in a 0.02 s frame gives 10 units per
					// second for this finger.
					Vector3 currentSpeed = (newPos - currentPos) / Time.deltaTime;
					
					swipeWorldVelocities[fingerId] = currentSpeed;
					
					trail.cachedTransform.localPosition = newPos;
					
					continue;
				}
			}
			
			// finish, return to cache
			trail.emit = false;
			trailCache.Push(trail);
			removeTrails.Add(fingerId);
			swipeWorldVelocities.Remove(fingerId);
		}
		
		int n = removeTrails.Count;
		for(int i = 0; i < n; i++)
		{
			activeTrails.Remove(removeTrails[i]);
		}
		
		removeTrails.Clear();
	}

	public override void OnDisable ()
	{
		ClearSwipes();
	}
	
	public override void Update()
	{
		// calculate swipe speed
		UpdateSwipe();
		swipeSpeed = Vector3.zero;
		
		lastSwipeState = this.swipeState;
		swipeState = SwipeState.Idle;
		
		// Divided by the finger count: two fingers at (10,0,0) and (0,10,0) give (5,5,0). The
		// state is Running whenever any finger has a velocity.
		int nbSwipes = swipeWorldVelocities.Count;
		if(nbSwipes > 0)
		{
			// average all forces
			foreach(Vector3 fingerForce in swipeWorldVelocities.Values)
			{
				swipeState = SwipeState.Running;
				
				swipeSpeed += fingerForce;
			}
			
			// average
			swipeSpeed /= nbSwipes;
		}
	}
	
	public override void FixedUpdate(out Vector3 velocity, out Vector3 angularVelocity, out Quaternion look)
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();
		
		angularVelocity = body.angularVelocity;
		velocity = body.velocity;
		look = controls.lookRotation;
		
		// calculate swipe forces
		Vector3 forceVector = swipeSpeed * swipeInput.swipeForceModifier;
		DoubleJump jump = PowerUpManager.Instance.GetPowerUp(PowerUp.DoubleJump) as DoubleJump;
		
		if (jump == null)
		{
			Debug.LogError("Double Jump does not exist");
		}

		bool doubleJumpActive = PowerUpManager.Instance.IsPowerUpActive(PowerUp.DoubleJump);
		

		// Underwater, an available double jump is reset to a fresh unused state, so each dive
		// restarts its timing.
		if(controls.buoyancy.submerged > 0.5f)
		{
			// only control if submerged
			AddMovementForce(forceVector);

			if (jump.Available)
			{
				jump.CurrentTime = 0.0f;
				jump.Available = false;
				jump.UsedEffectPlayed = false;
				jump.Started = false;
			}
		}
		
		else if (jump.Available && jump.CurrentTime <= jump.Time && swipeState == SwipeState.Running && forceVector.y > 100)
		{
			jump.Started = true;

			if (!jump.UsedEffectPlayed)
			{
				jump.ShowUsedEffect(body);
				jump.UsedEffectPlayed = true;
			}
				
			// Raising a falling body's vertical velocity to 1 makes the jump start upward instead
			// of fighting the fall.
			if(body.velocity.y <= 0f)
			{
				Vector3 vel = body.velocity;
				vel.y = 1f;
				body.velocity = vel;
			}
				
			AddMovementForce(forceVector);
				
			// Track double jump usage
			jump.CurrentTime += Time.deltaTime;

			// Pushing CurrentTime past jump.Time makes later steps fail the time check above.
			if (lastSwipeState == SwipeState.Idle)
			{
				// Don't allow double jump if one swipe is held the entire time.
				jump.CurrentTime = jump.Time + 1.0f;
				jump.Started = false;
			}
		}
		
		else if (!jump.Available && lastSwipeState == SwipeState.Idle && swipeState == SwipeState.Running && doubleJumpActive)
		{
			// Restore jump if touched ground once you've started to run
			jump.Available = true;
		}
		
		else
		{
			// out of water
			body.drag = swipeInput.swipeAirDrag;
			
			// modify by swipe speed keyframes
			Vector2 modifier = new Vector2(swipeInput.swipeAirForce, swipeInput.swipeAirForce);
			// An idle state gives a zero modifier, so no air force is added without a swipe.
			modifier *= swipeState == SwipeState.Running ? swipeInput.swipePower : 0f;
			
			// Clamp with min equal to the value keeps only the downward part: a y of 5 becomes 0,
			// and -5 stays -5.
			forceVector.y = Mathf.Clamp(forceVector.y, forceVector.y, 0f);
			// if this is upwards then apply gravity instead
			body.AddForce(new Vector3(forceVector.x * modifier.x, forceVector.y * modifier.y, 0f), ForceMode.Acceleration);
		}
	}
	
	private void AddMovementForce(Vector3 dir)
	{
		Rigidbody body = controls.GetComponent<Rigidbody>();

		// in water
		body.drag = swipeInput.swipeWaterDrag;
		
		// modify by swipe speed keyframes
		Vector2 modifier = new Vector2(swipeInput.swipeWaterForce, swipeInput.swipeWaterForce);
		// The same Running gate applies, so an idle swipe state adds no water force.
		modifier *= swipeState == SwipeState.Running ? swipeInput.swipePower : 0f;
		body.AddForce(new Vector3(dir.x * modifier.x, dir.y * modifier.y, 0f), ForceMode.Acceleration);
	}
	
	public override void OnPause(bool pause)
	{
		ClearSwipes();
	}
	
	protected void ClearSwipes()
	{
		// clear trails
		ReturnAllTrailsToPool();
		// trailCache is emptied too, and ReturnAllTrailsToPool has emptied trailInstances, so
		// later swipes draw fresh objects from the pool.
		activeTrails.Clear();
		swipeWorldVelocities.Clear();
		trailCache.Clear();
		swipeState = SwipeState.Idle;
		
		SwipeManager.Reset();
	}
	
	public override void Awake ()
	{
	}

	public override void LateUpdate ()
	{
		// make sure the dolphin stays within the vertical constraint
        Rigidbody body = controls.GetComponent<Rigidbody>();
        Vector3 newPos = body.position;
        // Pinning z to 0 keeps the dolphin on the 2D play plane.
        newPos.z = 0f;

        body.MovePosition(newPos);
	}

	public override void OnEnable()
	{
		ExtendedTrailRenderer trail = this.SwipeTrailPrefab.GetComponent<ExtendedTrailRenderer>();

		// These are the full widths from which UpdateSwipe shrinks each trail.
		this.m_startLineWidth = trail.startWidth;
		this.m_endLineWidth = trail.endWidth;

	}

	public override void Start ()
	{
		swipeInput.Initialize();
	}
	
	public override void OnDestroy()
	{
		ReturnAllTrailsToPool();
	}
	
	private void ReturnAllTrailsToPool()
	{
		int nb = trailInstances.Count;
		for(int n = 0; n < nb; n++)
		{
			GameObjectPool.ReturnToPool(trailInstances[n]);
		}
		
		trailInstances.Clear();
	}
}
