/*
 * Records screen positions while a touch that began within 2 world units of this object lasts up
 * to swipeTime, then logs whether the samples lie near a circle. LateUpdate drives the states. A
 * new touch near the object starts a swipe, and a continuing touch samples points. Release or
 * timeout stops the swipe. StopSwipe takes a centre and mean radius from GetCenter. It rejects the
 * shape when any sample's distance from the centre differs from that radius by more than 200
 * screen units.
 */
using UnityEngine;
using elbeRo.Input;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu ("CYVATRA/Dolphin/DolphinBend")]
[System.Obsolete("Not used at all. Remove later.")]
public class DolphinCircleGesture : MonoBehaviour
{
	// <<- Public Members ->>
	public float SampleInterval = 0.01f;
	public float swipeTime = 0.5f;
		
	// <<- Private Members ->>
	private bool hasTouch;
	
	private Vector3 screenStartPosition;
	private float swipeStartTime;
	private float m_elapsedInterval;
	
	private SwipeState swipeState;
	private List < Vector3 > m_circlePoints = new List < Vector3 > ();
	
	
	void Start ()
	{
	}
	
	void Update ()
	{
	
	}

	void UpdateSwipe ()
	{
		m_elapsedInterval += Time.deltaTime;
		// Takes at most one sample per SampleInterval. Resetting to 0 drops any overshoot.
		if (m_elapsedInterval > SampleInterval) {
			Vector3 p = InputHelper.GetInputScreenPosition ();
			m_circlePoints.Add (p);
			m_elapsedInterval = 0f;
		}
	}
	
	void StartSwipe ()
	{
		swipeState = SwipeState.Running;
		swipeStartTime = Time.time;
		m_circlePoints.Clear ();
		
		Vector3 p = InputHelper.GetInputScreenPosition ();
		m_circlePoints.Add (p);					
	}
	
	void StopSwipe ()
	{
		// A swipe shorter than half of swipeTime returns to Idle untested. With a swipeTime of
		// 0.5, that threshold is 0.25 s.
		if (swipeState == SwipeState.Running && Time.time - swipeStartTime >= swipeTime / 2f) {
				
			bool isCircle = true;
			int num = m_circlePoints.Count;
			float radius = 0f;
			Vector3 center = GetCenter (ref radius);
			Vector3 v1 = (m_circlePoints [0] - center);
			
			float maxAngle = 0f;
			for (int i = 1; i < num; ++i) {
				Vector3 v2 = (m_circlePoints [i] - center);
				float r = v2.magnitude;
				
				Debug.Log ("Radius: " + Mathf.Abs (r - radius));
				if (Mathf.Abs (r - radius) > 200) {
					isCircle = false;
					break;
				}
					
				float angle = Vector3.Angle (v1, v2);
				
				maxAngle = angle;
			}
			
			if (isCircle)	{ 
				Debug.Log ("Circle: true"); 
			} else	{ Debug.Log ("Circle: false"); }

			swipeState = SwipeState.Finished; 
		} else {
			swipeState = SwipeState.Idle; 
		}
	}
			
	/// <summary>
	/// The centre is the middle of the bounding box, not the mean of the samples. The radius is the
	/// mean distance from that centre. StartSwipe always adds one sample, so the count is at least
	/// 1.
	/// </summary>
	Vector3 GetCenter (ref float radius)
	{
		Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3 (float.MinValue, float.MinValue, float.MinValue);
		m_circlePoints.ForEach (delegate(Vector3 point) {
			min = Vector3.Min (min, point);
			max = Vector3.Max (max, point);
		});
			
		Vector3 center = (max + min) * 0.5f;

		// also compute the distance:
		radius = 0f;
		for (int i = 0, num = m_circlePoints.Count; i < num; ++i) {
			radius += Vector3.Distance (m_circlePoints [i], center);
		}
		// average distance of sample to centroid
		radius /= m_circlePoints.Count;		
		
		return center;
	}
		
	void LateUpdate ()
	{ 
		bool didHaveTouch = hasTouch;
		
		// update members:
		hasTouch = InputHelper.IsInputAvailable ();
		
		// there is a touch active:
		if (hasTouch) {	
			// Has a previous touch, so check if it has moved:
			if (didHaveTouch) {	
				// update swipe:
				if (swipeState == SwipeState.Running && (Time.time - swipeStartTime) < swipeTime) {
					screenStartPosition = InputHelper.GetInputScreenPosition ();
					UpdateSwipe ();
				} else {
					StopSwipe ();
				}
			} else {
				// save start position:
				screenStartPosition = InputHelper.GetInputScreenPosition ();
				// Uses the camera-to-object distance as depth, so the touch is projected to
				// roughly the object's distance.
				Vector3 touchpos = Camera.main.ScreenToWorldPoint (new Vector3 (screenStartPosition.x, screenStartPosition.y, (Camera.main.transform.position - transform.position).magnitude));
				if ((touchpos - transform.position).magnitude < 2)
					StartSwipe ();
			}
		} else {
			StopSwipe ();
		}		
	}
	
	/// <summary>
	/// Draws each recorded sample as a sphere of radius 1.
	/// </summary>
	void OnDrawGizmos ()
	{
		for (int i = 0, num = m_circlePoints.Count; i < num; ++i) {
			Gizmos.DrawSphere (m_circlePoints [i], 1f);
		}
	}
}
