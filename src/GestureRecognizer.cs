using UnityEngine;

[AddComponentMenu("EvdaTia/Input/GestureRecognizer")]
public class GestureRecognizer : MonoBehaviour
{
	public float TabTime = 0.1f;
	public float TabDelta = 1.0f;
	
	Vector3 startTabPosition;
	float startTabTime;
	
	Vector3 currentInputPosition;
	bool hasTouch = false;
	
	public delegate void GestureTabDelegate(Vector3 screenPosition);
	/// <summary>
	/// Static, so subscribers hear taps from every GestureRecognizer instance.
	/// </summary>
	static public event GestureTabDelegate onGestureTab;
	
	void Update()
	{
		// The previous frame's state is kept so press and release are detected as edges, each
		// firing once per touch.
		bool hadTouch = this.hasTouch;
		this.hasTouch = InputHelper.IsInputAvailable();
		
		if( this.hasTouch )
			currentInputPosition = InputHelper.GetInputScreenPosition();
		
		// finger down
		if( this.hasTouch && !hadTouch )
		{
			startTabPosition = currentInputPosition;
			startTabTime = Time.time;
		}
		// finger up
		else if( !this.hasTouch && hadTouch )
		{
			// Squared distance is compared with TabDelta squared, avoiding a square root; with
			// TabDelta 1.0 the finger may drift one screen unit.
			float magnitude = (startTabPosition - currentInputPosition).sqrMagnitude;
			
			// did the finger stay close enough and was its press short enough to count as a tab?
			if( magnitude <= TabDelta*TabDelta && (Time.time - startTabTime) < TabTime )
			{
				// tab recognized
				if( onGestureTab != null )
					onGestureTab(this.startTabPosition);
			}
		}
	}
	
	void TouchEnd( Touch evt )
	{
		if( onGestureTab != null )
			onGestureTab( evt.position);
	}
}
