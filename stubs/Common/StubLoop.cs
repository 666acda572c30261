// Shared by the outside-SDK stand-ins (not a vendor's code): runs their answers and callbacks on a
// later frame of the engine loop, as the SDKs' native callbacks arrive, from a hidden GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StubLoop
{
	class Item
	{
		public int frame;
		public float time;
		public Action action;
	}

	static readonly List<Item> pending = new List<Item>();
	static StubLoopDriver driver;

	/// <summary>Runs the action in a later frame's Update, at least delaySeconds (unscaled game time) from now.</summary>
	public static void Later(Action action, float delaySeconds = 0f)
	{
		if (driver == null)
		{
			// First use, or the engine was reset: what was queued for the old world is dropped.
			pending.Clear();
			var go = new GameObject("SdkStandIns");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<StubLoopDriver>();
		}
		pending.Add(new Item { frame = Time.frameCount, time = Time.unscaledTime + delaySeconds, action = action });
	}

	internal static void RunDue()
	{
		Predicate<Item> isDue = item => item.frame < Time.frameCount && item.time <= Time.unscaledTime;
		var due = pending.FindAll(isDue);
		pending.RemoveAll(isDue);
		foreach (var item in due)
			item.action();
	}
}

internal class StubLoopDriver : MonoBehaviour
{
	void Update()
	{
		StubLoop.RunDue();
	}
}
