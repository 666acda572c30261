// Stand-in for PlayMaker's PlayMakerFSM component. It has no states: events sent to it are printed.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public void SendEvent(string eventName)
	{
		Debug.Log("[PlayMaker] " + name + " event " + eventName);
	}
}
