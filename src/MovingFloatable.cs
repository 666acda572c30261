/*
 * Moves the obstacle back and forth between StartPosition plus min and StartPosition plus max.
 * Initialize starts it at the min end.
 */
using UnityEngine;
using CYVATRA.Show.Tricks;

[AddComponentMenu("CYVATRA/Show/MovingFloatable")]
public sealed class MovingFloatable : AbstractPhysicsObstacle 
{
	public Vector3 min;
	public Vector3 max;
	public float speed = 4f;

	private float val;
	private int sign = 1;

    public override void Initialize(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        base.Initialize(position, rotation, scale);

		cachedTransform.position = StartPosition + min;
    }

    private void LateUpdate()
	{
		// val runs from 0 to 1 and back, so each leg takes 1 / speed seconds; speed 4 gives 0.25
		// s. An overshoot is clamped to the end and the direction flips.
		val += speed * UnityEngine.Time.deltaTime * sign;
		cachedTransform.position = Vector3.Lerp(StartPosition + min, StartPosition + max, Mathf.Clamp01(val));
		if (val >= 1f || val <= 0f) 
		{
			val = Mathf.Clamp01(val);
			sign *= -1;
		}
	}
}
