/*
 * Lets a dolphin that is out of the water do a slowed-down flip when it is clicked or touched.
 * While the flip lasts, the dolphin turns toward the held input position. StartFlip zooms the
 * follow camera, eases time scale to half, disables the regular DolphinControls and shows the UI
 * indicator. LateUpdate advances the flip timer, chooses a target direction, rotates the rigidbody
 * and moves the indicator. StopFlip reverses each of these when time runs out, input is released
 * while the indicator is locked, or the dolphin submerges.
 */
using UnityEngine;
using elbeRo.General;
using elbeRo.EventSystems;
using CYVATRA.Events;
using CYVATRA.UI;

namespace CYVATRA.Game.Dolphin
{
/// <summary>
/// Advanced controls to the dolphins.
/// </summary>

[RequireComponent(typeof(CYVATRA.Physics.Buoyancy))]
[RequireComponent(typeof(DolphinSwipeControl))]
[RequireComponent(typeof(DolphinBend))]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("CYVATRA/Dolphin/DolphinFlipControl")]
public sealed class DolphinFlipControl : CachedMonoBehaviour
{
	/// <summary>
	/// The length of a flip, when hip is maximized (in seconds).
	/// </summary>
	public float flipTime = 1.0f;

	/// <summary>
	/// Roughly real seconds since StartFlip, because deltaTime is divided by timeScale; at
	/// timeScale 0.5 a scaled deltaTime of 0.01 adds 0.02.
	/// </summary>
	private float currentFlipTime = 0;

	/// <summary>
	/// Gets a value indicating whether this instance is currently flipping.
	/// </summary>
	public bool isFlipping
	{
		get;
		private set;
	}

	private CYVATRA.Physics.Buoyancy buoyancy; // the buoyancy currently being used
	private DolphinControls controls;
	private FollowPan followCam;

	public GameObject trailPrefab;
	private UIFlipIndicator flipIndicator;

	private Rigidbody cachedRigidbody;

	protected override void Awake()
	{
		base.Awake();

		// Lets the indicator reference be found again when the indicator awakes, including after
		// Start has run.
		Singleton<EventSystem>.Instance.AddListener<FlipIndicatorAwakeEvent>(HandleIndicatorAwakeEvent);

		cachedRigidbody = GetComponent<Rigidbody>();
	}

	private void HandleIndicatorAwakeEvent(FlipIndicatorAwakeEvent e)
	{
		flipIndicator = (UIFlipIndicator)FindObjectOfType(typeof(UIFlipIndicator));
	}

	private void Start()
	{
		followCam = Camera.main.GetComponent<FollowPan>();
		buoyancy = GetComponent<CYVATRA.Physics.Buoyancy>();
		controls = GetComponent<DolphinControls>();

		isFlipping = false;

		flipIndicator = (UIFlipIndicator)FindObjectOfType(typeof(UIFlipIndicator));
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (PlayerPrefs.GetInt("HasFlipControls", 0) == 0)
		{
			enabled = false; // disable this stuff if the "HasFlipControls" key is set to 0.
		}
	}
	
	private Vector3 targetDirection;

	private void UpdateRotation()
	{
		Vector3 currentVel = Vector3.zero;

		// The velocity starts at zero on each call, and the smooth time is 2·deltaTime/timeScale
		// clamped to 0..1, about 0.033 at 60 fps, so forward moves part of the way toward
		// targetDirection each frame.
		Vector3 slerpedForward = Vector3.SmoothDamp(cachedRigidbody.transform.forward, targetDirection,
		                                            ref currentVel,
		                                            Mathf.Clamp01(2.0f * Time.deltaTime / Time.timeScale)
		                                            );

		// The up vector's z is dropped so the roll reference stays in the XY plane.
		cachedRigidbody.MoveRotation(Quaternion.LookRotation(slerpedForward,
		                                                     new Vector3(GetComponent<Rigidbody>().transform.up.x,
		                                            				 GetComponent<Rigidbody>().transform.up.y, 0)));
	}
	
	private void LateUpdate()
	{
		if(isFlipping)
		{
			currentFlipTime += Time.deltaTime / Time.timeScale; // handle the flip timer.
			// Defaults to the current heading, so without locked indicator input the rotation
			// holds steady.
			targetDirection = cachedRigidbody.transform.forward;

			if (currentFlipTime < flipTime)
			{
				if (flipIndicator && flipIndicator.isLocked)
				{
					if (InputHelper.IsInputAvailable())
					{
						Vector3 inpScreen = InputHelper.GetInputScreenPosition();
						// Using the camera-to-dolphin distance as depth projects the touch near
						// the dolphin; z is then flattened onto the dolphin's plane so the
						// direction stays in XY.
						Vector3 inpPosition = Camera.main.ScreenToWorldPoint(new Vector3(inpScreen.x, inpScreen.y, (Camera.main.transform.position - cachedTransform.position).magnitude)
						                                                     );
						inpPosition.z = cachedRigidbody.position.z;
						
						targetDirection = (inpPosition - cachedTransform.position).normalized;
					}
					else
					{
						StopFlip();
					}
				}
			}
			else
			{
				StopFlip();
			}

			// stop flips if the dolphin is submerged
			if (buoyancy.submerged > 0.0f)
			{
				StopFlip();
			}
			
			// perform the flip
			UpdateRotation();

			// Rotation and indicator still update once on the frame a stop happens, and StopFlip
			// may run twice in that frame.
			UpdateIndicator();
		}
	}

	private void OnMouseUp()
	{
		// Mouse and touch both read the position from InputHelper rather than from the event.
		StartFlip(InputHelper.GetInputScreenPosition());
	}

	private void TouchEnd(Touch evt)
	{
		StartFlip(InputHelper.GetInputScreenPosition());
	}

	private void StartFlip(Vector3 screenPosition)
	{
		// Starts only when not already flipping and buoyancy reports zero submersion.
		if (!isFlipping && buoyancy && buoyancy.submerged <= .0f)
		{
			// zoom
			followCam.useLookAt = true;
			followCam.forcedZoom = 1.5f;
			// StopFlip eases the scale back to 1.0 with the same curve.
			TimeManager.SetTimeScale(0.5f, null, null, true, 1.0f, GoEaseType.ExpoIn);
			
			//get click position
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y,(Camera.main.transform.position - cachedTransform.position).magnitude));
			mousePosition.z = cachedRigidbody.position.z;
			
			controls.enabled = false;
			currentFlipTime = 0.0f;
			// Starts aimed along the current forward until locked input supplies a direction.
			targetDirection = cachedRigidbody.transform.forward;
			
			//state stuff
			isFlipping = true;

			if (flipIndicator)
			{
				UpdateIndicator();
				flipIndicator.visible = true;
			}
		}
	}

	private void StopFlip()
	{
		//de-zoom
		followCam.useLookAt = false;
		followCam.forcedZoom = 1.0f;
		TimeManager.SetTimeScale(1.0f, null, null, true, 1.0f, GoEaseType.ExpoIn);
		
		controls.enabled = true;
		isFlipping = false;

		if (flipIndicator)
		{
			flipIndicator.Unlock();
			flipIndicator.visible = false;
		}
	}

	private void UpdateIndicator()
	{
		if (flipIndicator)
		{
			Vector3 packPosition = Camera.main.WorldToViewportPoint(cachedTransform.position);
			// Passes through viewport coordinates so the indicator, drawn by the UI camera, lands
			// over the dolphin on screen.
			packPosition = flipIndicator.uiCamera.GetComponent<Camera>().ViewportToWorldPoint(packPosition);
			flipIndicator.cachedTransform.position = packPosition;
			flipIndicator.UpdateDirection(targetDirection);
		}
	}
}
}
