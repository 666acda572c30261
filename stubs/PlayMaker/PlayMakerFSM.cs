// Stand-in for PlayMaker's PlayMakerFSM component. It has no states: events sent to it are printed,
// and its active state is whatever was set in activeStateName.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly List<PlayMakerFSM> all = new List<PlayMakerFSM>();

	[SerializeField]
	string activeStateName = string.Empty;

	public string ActiveStateName { get { return activeStateName; } }

	public void SendEvent(string eventName)
	{
		Debug.Log("[PlayMaker] " + name + " event " + eventName);
	}

	public static void BroadcastEvent(string eventName)
	{
		foreach (var fsm in all.ToArray())
			fsm.SendEvent(eventName);
	}

	void OnEnable()
	{
		all.Add(this);
	}

	void OnDisable()
	{
		all.Remove(this);
	}
}
