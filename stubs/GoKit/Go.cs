// Stand-in for GoKit's Go: the tween registry. A hidden GameObject with a driver component, made on
// first use, advances the running tweens in Update/LateUpdate/FixedUpdate by their GoUpdateType.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoDriver driver;
	static bool driverMade;

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = false;
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	/// <summary>Tweens from the config's values to the target's current ones.</summary>
	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = true;
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		EnsureDriver();
		if (tween.inGo || tween.state == GoTweenState.Destroyed)
			return;
		tween.inGo = true;
		tweens.Add(tween);
		tween.OnAdded();
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		if (tween == null)
			return false;
		tween.inGo = false;
		return tweens.Remove(tween);
	}

	/// <summary>The tweens moving the target, also those inside chains.</summary>
	public static List<GoTween> tweensWithTarget(object target)
	{
		var list = new List<GoTween>();
		foreach (var tween in tweens)
			tween.CollectWithTarget(target, list);
		return list;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in tweensWithTarget(target))
			tween.destroy();
	}

	internal static void Tick(GoUpdateType updateType, float deltaTime)
	{
		foreach (var tween in tweens.ToArray())
		{
			if (!tween.inGo || tween.updateType != updateType || tween.state != GoTweenState.Running)
				continue;
			if (tween.Tick(deltaTime) && tween.autoRemoveOnComplete)
				removeTween(tween);
		}
	}

	static void EnsureDriver()
	{
		if (driver != null)
			return;
		// The engine was reset (or this is the first use): tweens of the old world are dropped.
		if (driverMade)
			tweens.Clear();
		var go = new GameObject("GoKit");
		go.hideFlags = HideFlags.HideAndDontSave;
		Object.DontDestroyOnLoad(go);
		driver = go.AddComponent<GoDriver>();
		driverMade = true;
	}
}

internal class GoDriver : MonoBehaviour
{
	void Update()
	{
		Go.Tick(GoUpdateType.Update, Time.deltaTime);
		Go.Tick(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
	}

	void LateUpdate()
	{
		Go.Tick(GoUpdateType.LateUpdate, Time.deltaTime);
	}

	void FixedUpdate()
	{
		Go.Tick(GoUpdateType.FixedUpdate, Time.fixedDeltaTime);
	}
}
