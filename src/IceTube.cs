/*
 * Carries the dolphin along a path of child-node positions, then hands it back to physics.
 * IceTubeTrigger children call animatePlayer with a direction, and Update moves and turns the
 * dolphin until animTargetTime has passed. Node collection waits for a running
 * ObstacleEffectTweenScale to finish. A one-second cooldown and the ignoreNext flag keep the
 * far-end trigger from starting a new ride.
 */
using UnityEngine;
using CYVATRA.Game.Dolphin;
using CYVATRA.Show.Tricks;

public sealed class IceTube : MonoBehaviour
{
	private iTweenPath path;

	[SerializeField]
	private string pathNodeName = string.Empty;

	[SerializeField]
	private float animTargetTime = 1f;

	private Vector3[] currentPath;
	private Vector3 lastPosition = Vector3.zero;
	private Vector3 currentVelocity = Vector3.zero;
	private Quaternion firstRotation;
	[SerializeField]
	private float rotationLerpTime = 0.25f;
	private ObstacleEffectTweenScale tweenEffect;
	private bool isAnimating;
	private float timePassed;
	private bool playForward = true;

	/// <summary>
	/// Set when a ride starts. It is cleared only by a later call in the opposite direction, so the
	/// trigger the dolphin meets at the exit is swallowed once.
	/// </summary>
	private bool ignoreNext; //for double trigger calls

	private float currentTime = 1f;
	private float targetTime = 1f;

	private void Awake()
	{
		path = GetComponent<iTweenPath>();
		// Each tube gets a path name built from its instance ID.
		path.pathName = string.Empty + GetInstanceID();
	}

	private void Start()
	{
		tweenEffect = GetComponent<ObstacleEffectTweenScale>();

		if(tweenEffect && tweenEffect.IsTweening)
		{
			tweenEffect.OnTweenComplete += createPathNodes;
		}
		else
		{
			createPathNodes();
		}

	}

	private void Update()
	{
		if(currentTime < targetTime)
		{
			currentTime += Time.deltaTime;
		}

		if (isAnimating)
		{
			timePassed += Time.deltaTime;
			if (timePassed >= animTargetTime)
			{
				Dolphin.Instance.Controls.InputEnabled = true;
				// Snaps the dolphin to the final node and turns the last frame's displacement into
				// a per-second velocity by dividing by this frame's delta time, with z dropped.
				Dolphin.Instance.transform.position = currentPath[currentPath.Length - 1];
				Dolphin.Instance.GetComponent<Rigidbody>().velocity = new Vector3(currentVelocity.x / Time.deltaTime, currentVelocity.y / Time.deltaTime, 0f);
				timePassed = 0f;
				isAnimating = false;
				lastPosition = Vector3.zero;
				currentVelocity = Vector3.zero;
			}
			else
			{
				iTween.PutOnPath(Dolphin.Instance.transform, currentPath, timePassed / animTargetTime);
				// Skipped on the first frame, when lastPosition does not yet hold a point on this
				// path.
				if (timePassed > Time.deltaTime)
				{
					currentVelocity = Dolphin.Instance.transform.position - lastPosition;
					// Pitch follows the travel direction; multiplying by 57.29578 converts Atan2's
					// radians to degrees. Roll is 180 when riding backward.
					Quaternion quaternion = Quaternion.Euler(-Mathf.Atan2(currentVelocity.y, currentVelocity.x) * 57.29578f, 90f, (!playForward) ? 180f : 0f);
					if (timePassed < rotationLerpTime)
					{
						// With rotationLerpTime 0.25 and timePassed 0.125, the SmoothStep weight
						// is 0.5, halfway from the starting pose.
						Dolphin.Instance.transform.rotation = Quaternion.Lerp(firstRotation, quaternion, Mathf.SmoothStep(0f, 1f, timePassed / rotationLerpTime));
					}
					else
					{
						Dolphin.Instance.transform.rotation = quaternion;
					}
				}
				lastPosition = Dolphin.Instance.transform.position;
			}
		}
	}

	public void createPathNodes()
	{
		if (tweenEffect)
			tweenEffect.OnTweenComplete -= createPathNodes;
		// Keeps direct children named pathNodeName, in hierarchy order, as world positions.
		// Unsubscribing first stops a later tween completion from rebuilding the path.
		path.nodes.Clear();
		foreach (Transform item in base.transform)
		{
			if (item.name == pathNodeName)
			{
				UnityEngine.Debug.Log("Found path node for " + path.pathName);
				path.nodes.Add(item.transform.position);
			}
		}
	}

	public void animatePlayer(bool playForward)
	{
		if (!ignoreNext && !isAnimating && currentTime >= targetTime)
		{
			if (playForward)
			{
				currentPath = path.nodes.ToArray();
			}
			else
			{
				Vector3[] nodes = path.nodes.ToArray();
				Vector3[] reversed = new Vector3[nodes.Length];
				for (int i = 0; i < nodes.Length; i++)
				{
					reversed[i] = nodes[nodes.Length - 1 - i];
				}
				currentPath = reversed;
			}
			Dolphin.Instance.Controls.InputEnabled = false;
			firstRotation = Dolphin.Instance.transform.rotation;
			isAnimating = true;
			ignoreNext = true;
			this.playForward = playForward;
			currentTime = 0;
		}
		else if(playForward == !this.playForward)
        {
			ignoreNext = false;
        }

	}
}
