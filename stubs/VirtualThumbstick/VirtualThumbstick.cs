// Stand-in for the virtual thumbstick asset: each enabled stick is listed in joysticks; its position
// is the stick's deflection (nothing moves it here but the code that sets it).
using System.Collections.Generic;
using UnityEngine;

public class VirtualThumbstick : MonoBehaviour
{
	public static bool enumeratedJoysticks;
	public static VirtualThumbstick[] joysticks = new VirtualThumbstick[0];

	public Vector3 position;

	void OnEnable()
	{
		var list = new List<VirtualThumbstick>(joysticks);
		list.Add(this);
		joysticks = list.ToArray();
		enumeratedJoysticks = true;
	}

	void OnDisable()
	{
		var list = new List<VirtualThumbstick>(joysticks);
		list.Remove(this);
		joysticks = list.ToArray();
	}
}
