/*
 * Each unpaused LateUpdate turns this transform's movement since the previous frame into a bend
 * pose and a swim force for the DolphinBend on the same object. When buoyancy reports submerged ≤
 * 0, the bend follows how horizontal the body is. In water, the bend follows how fast the forward
 * direction pitches compared with a lagging lastForward. Reset re-bases position and forward on
 * the current pose.
 */
using UnityEngine;
using CYVATRA.Physics;

[RequireComponent(typeof(DolphinBend))]
public class DolphinBendController : DolphinComponent
{
	private DolphinBend dolphinBend;
	private Buoyancy buoyancy;

	public float swimForce = 10f;
	public float bendDamping = 1f;

	/// <summary>
	/// Displacement per frame, not per second.
	/// </summary>
	Vector3 currentVelocity = Vector3.zero;
	Vector3 lastForward = Vector3.forward;
	Vector3 lastPosition = Vector3.zero;
	Vector3 lastBend;

	protected override void Awake ()
	{
		base.Awake ();

		dolphinBend = GetComponent<DolphinBend>();

		buoyancy = GetComponent<Buoyancy>();

		lastPosition = cachedTransform.position;
		lastForward = cachedTransform.forward;
	}

	private void LateUpdate()
	{
		if (Game<CYVATRAGame>.Instance.paused) {
			return;
		}

		currentVelocity = (cachedTransform.position - lastPosition);
		lastPosition = cachedTransform.position;

		// Relaxes the bend toward zero. Lerp clamps t at 1, so at 60 fps (t ≈ 1.67) it resets
		// fully.
		dolphinBend.Bend(Vector3.Lerp(dolphinBend.bend, Vector3.zero, 100f * Time.deltaTime));

		// Frame time with time scale removed. deltaTime 0.004 at timeScale 0.25 gives 0.016.
		float dt = Time.deltaTime / Time.timeScale;
		
		if (buoyancy && buoyancy.submerged <= 0)
		{
			Vector3 startBend = Vector3.zero;

			// A horizontal body gives 1 and a vertical one gives 0. The sign of up.y flips the
			// result when the body is upside down.
			startBend.z = (1f - Mathf.Abs(Vector3.Dot(cachedTransform.forward, Vector3.up)));

			dolphinBend.Bend(Vector3.Lerp(dolphinBend.bend, Mathf.Sign(cachedTransform.up.y) * startBend, 100f * dt));

		}
		else
		{
			Vector3 forward = cachedTransform.InverseTransformDirection(cachedTransform.forward);
			Vector3 lforward = cachedTransform.InverseTransformDirection(lastForward);
			
			// Removing local x keeps only pitch, in the local y–z plane.
			lforward.x = forward.x = 0;
			
			float dot = Vector3.Dot(lforward.normalized, forward.normalized);
			
			Vector3 cross = Vector3.Cross(lforward, forward);
			
			Vector3 up = cachedTransform.InverseTransformDirection(cachedTransform.up);
			
			// Maps dot from 1 to -1 onto 0 to 1. A turn of 0.1 rad gives dp ≈ 0.0025, and at dt
			// 0.0167 end.z ≈ 0.3.
			float dp = 1 - (dot + 1f) * 0.5f; // now we now how much the input have changed since last frame, so we can bend depndenging on how has happend
			
			Vector3 end = Vector3.zero;
			
			end.z = Mathf.Clamp01((dp / dt) * 2f);
			
			Vector3 target = end * Mathf.Sign(cross.x) * Mathf.Sign(up.y);

			// v is reset each frame, so SmoothDamp carries no velocity between frames.
			Vector3 v = Vector3.zero;

			lastBend = Vector3.SmoothDamp(lastBend, target, ref v, Mathf.Clamp01(2 *  dt));

			dolphinBend.Bend(lastBend);
		}
		
		Vector3 v2 = Vector3.zero;

		// lastForward lags behind forward by bendDamping, so a turn keeps bending the body for
		// several frames.
		lastForward = Vector3.SmoothDamp(lastForward, cachedTransform.forward, ref v2, Mathf.Clamp01(bendDamping * dt));
		
		if (!buoyancy || buoyancy.submerged > 0.5f)
		{
			// Force rises only when movement exceeds it. DolphinBend's own decay handles any
			// decrease.
			if (currentVelocity.sqrMagnitude > dolphinBend.force * dolphinBend.force)
			{
				float v = 0f;
				dolphinBend.force = Mathf.SmoothDamp(dolphinBend.force, currentVelocity.magnitude * swimForce, ref v, Mathf.Clamp01(2f * Time.deltaTime));
			}
		}
		else
		{
			float v = 0f;
			
			dolphinBend.force = Mathf.SmoothDamp(dolphinBend.force, 0f, ref v, Mathf.Clamp01(2f * Time.deltaTime));
		}
	}

	public void Reset() {
		currentVelocity = Vector3.zero;
		lastPosition = cachedTransform.position;
		lastForward = cachedTransform.forward;
	}
}
