using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch and mouse input read the same way: the mouse's left button counts as a touch when no
/// finger is down. (Global, as all its users call it without a namespace.)
/// </summary>
public static class InputHelper
{
	public static Touch[] Touches
	{
		get { return Input.touches; }
	}

	public static int TouchCount
	{
		get { return Input.touchCount; }
	}

	public static IEnumerable<int> FingerIds
	{
		get
		{
			foreach(Touch touch in Input.touches)
			{
				yield return touch.fingerId;
			}
		}
	}

	public static bool IsInputAvailable()
	{
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}

	/// <summary>
	/// Where the first finger (or else the mouse) is, in screen pixels.
	/// </summary>
	public static Vector3 GetInputScreenPosition()
	{
		return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
	}

	/// <summary>
	/// Where the finger with that id is; the mouse position when there is no such finger.
	/// </summary>
	public static Vector2 GetTouchLocation(int fingerId)
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.fingerId == fingerId)
			{
				return touch.position;
			}
		}
		return Input.mousePosition;
	}
}
