using UnityEngine;

/// <summary>
/// Turns its object to face a target (by default the main camera) every frame; flipForward
/// turns it the other way round.
/// </summary>
public class Billboard : MonoBehaviour
{
	public bool alwaysUseMain = true;
	public bool flipForward;
	public Transform target;

	void LateUpdate()
	{
		if (alwaysUseMain && Camera.main)
			target = Camera.main.transform;
		if (!target)
			return;
		Vector3 forward = target.position - transform.position;
		if (forward != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(flipForward ? -forward : forward);
	}
}
