// Stand-in for GoKit's tweens: AbstractGoTween, GoTween (properties of one target over a duration,
// with delay, easing, iterations and loops, played forward or backwards) and GoTweenChain (tweens and
// delays one after another). Handlers fire as the tween runs: iteration start/end, update, complete.
using System;
using System.Collections.Generic;

public abstract class AbstractGoTween
{
	public GoTweenState state { get; protected set; }
	public GoUpdateType updateType;
	public bool autoRemoveOnComplete = true;
	public int completedIterations { get; protected set; }

	internal bool inGo;
	internal bool inChain;
	protected Action<AbstractGoTween> onIterationStartHandler, onIterationEndHandler, onUpdateHandler, onCompleteHandler;

	/// <summary>Runs (again); a tween not yet in Go is added to it.</summary>
	public void play()
	{
		if (state == GoTweenState.Destroyed)
			return;
		state = GoTweenState.Running;
		if (!inGo && !inChain)
			Go.addTween(this);
	}

	public void pause()
	{
		if (state == GoTweenState.Running)
			state = GoTweenState.Paused;
	}

	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	internal virtual void OnAdded() { }

	/// <summary>Back to its beginning, to run again from the target's current values (a chain does this to each tween it starts).</summary>
	internal abstract void Rewind();

	/// <summary>Advances by deltaTime; true when the tween has just completed.</summary>
	internal abstract bool Tick(float deltaTime);

	internal abstract void CollectWithTarget(object target, List<GoTween> list);

	protected bool Complete()
	{
		state = GoTweenState.Complete;
		onCompleteHandler?.Invoke(this);
		return true;
	}
}

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public float duration { get; private set; }
	public float delay { get; private set; }
	public int iterations { get; private set; }
	public GoLoopType loopType;
	public GoEaseType easeType;
	public bool isReversed { get; private set; }
	public float totalElapsedTime { get; private set; }

	readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	readonly bool isFrom;
	float delayLeft;
	bool prepared, iterationStarted;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = delayLeft = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		updateType = config.updateType;
		isFrom = config.isFrom;
		onIterationStartHandler = config.onIterationStartHandler;
		onIterationEndHandler = config.onIterationEndHandler;
		onUpdateHandler = config.onUpdateHandler;
		onCompleteHandler = config.onCompleteHandler ?? onComplete;
		foreach (var property in config.tweenProperties)
			addTweenProperty(property);
	}

	float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }

	public void addTweenProperty(AbstractTweenProperty property)
	{
		property.owner = this;
		property.isFrom = isFrom;
		properties.Add(property);
		if (prepared)
			property.prepareForUse();
	}

	public void playForward()
	{
		isReversed = false;
		play();
	}

	public void playBackwards()
	{
		isReversed = true;
		play();
	}

	/// <summary>Back to the start, running forward.</summary>
	public void restart(bool skipDelay = true)
	{
		isReversed = false;
		iterationStarted = false;
		delayLeft = skipDelay ? 0f : delay;
		goTo(0f, skipDelay);
		state = GoTweenState.Running;
	}

	/// <summary>Puts the target where the tween is at the given time.</summary>
	public void goTo(float time, bool skipDelay = true)
	{
		if (skipDelay)
			delayLeft = 0f;
		Prepare();
		totalElapsedTime = Math.Max(0f, Math.Min(time, totalDuration));
		completedIterations = IterationsAt(totalElapsedTime);
		Apply();
	}

	int IterationsAt(float time)
	{
		if (duration <= 0f)
			return 0;
		int count = (int)(time / duration);
		return iterations >= 0 ? Math.Min(count, iterations) : count;
	}

	internal override void OnAdded()
	{
		// A "from" tween shows its start values at once.
		if (isFrom)
		{
			Prepare();
			Apply();
		}
	}

	internal override void Rewind()
	{
		state = GoTweenState.Running;
		isReversed = false;
		prepared = iterationStarted = false;
		totalElapsedTime = 0f;
		completedIterations = 0;
		delayLeft = delay;
	}

	void Prepare()
	{
		if (prepared)
			return;
		prepared = true;
		foreach (var property in properties)
			property.prepareForUse();
	}

	internal override bool Tick(float deltaTime)
	{
		if (target is UnityEngine.Object unityObject && unityObject == null)
		{
			// The target was destroyed: the tween goes with it.
			destroy();
			return false;
		}
		if (delayLeft > 0f)
		{
			delayLeft -= deltaTime;
			if (delayLeft > 0f)
				return false;
			deltaTime = -delayLeft;
			delayLeft = 0f;
		}
		Prepare();
		if (!iterationStarted)
		{
			iterationStarted = true;
			onIterationStartHandler?.Invoke(this);
		}

		if (isReversed)
		{
			totalElapsedTime = Math.Max(0f, totalElapsedTime - deltaTime);
			completedIterations = IterationsAt(totalElapsedTime);
			Apply();
			onUpdateHandler?.Invoke(this);
			return totalElapsedTime <= 0f && Complete();
		}

		totalElapsedTime = Math.Min(totalElapsedTime + deltaTime, totalDuration);
		Apply();
		onUpdateHandler?.Invoke(this);
		int reached = duration > 0f ? IterationsAt(totalElapsedTime) : Math.Max(iterations, 1);
		// After playing backwards the count starts again from where the tween now is.
		if (completedIterations > reached)
			completedIterations = reached;
		while (completedIterations < reached)
		{
			completedIterations++;
			onIterationEndHandler?.Invoke(this);
			if (iterations < 0 || completedIterations < iterations)
				onIterationStartHandler?.Invoke(this);
		}
		return iterations >= 0 && completedIterations >= iterations && Complete();
	}

	void Apply()
	{
		float fraction;
		bool odd;
		if (duration <= 0f)
		{
			fraction = 1f;
			odd = iterations > 0 && iterations % 2 == 0;
		}
		else
		{
			int iteration = (int)(totalElapsedTime / duration);
			float local = totalElapsedTime - iteration * duration;
			if (iterations >= 0 && iteration >= iterations)
			{
				iteration = iterations - 1;
				local = duration;
			}
			fraction = local / duration;
			odd = iteration % 2 == 1;
		}
		if (loopType == GoLoopType.PingPong && odd)
			fraction = 1f - fraction;
		float eased = GoEasing.Ease(easeType, fraction);
		foreach (var property in properties)
			property.tick(eased);
	}

	internal override void CollectWithTarget(object target, List<GoTween> list)
	{
		if (Equals(this.target, target))
			list.Add(this);
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
	readonly List<float> delays = new List<float>();
	int current;
	float waited;
	bool begun;

	public GoTweenChain append(AbstractGoTween tween)
	{
		Go.removeTween(tween);
		tween.inChain = true;
		items.Add(tween);
		delays.Add(0f);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		items.Add(null);
		delays.Add(delay);
		return this;
	}

	internal override bool Tick(float deltaTime)
	{
		while (current < items.Count)
		{
			var item = items[current];
			if (item == null)
			{
				waited += deltaTime;
				if (waited < delays[current])
					return false;
				deltaTime = waited - delays[current];
				waited = 0f;
				current++;
				continue;
			}
			if (!begun && item.state != GoTweenState.Destroyed)
				item.Rewind();
			begun = true;
			if (item.state == GoTweenState.Destroyed || item.state == GoTweenState.Complete)
			{
				current++;
				begun = false;
				continue;
			}
			item.Tick(deltaTime);
			return false;
		}
		completedIterations = 1;
		return Complete();
	}

	internal override void Rewind()
	{
		state = GoTweenState.Running;
		current = 0;
		waited = 0f;
		begun = false;
		completedIterations = 0;
	}

	internal override void CollectWithTarget(object target, List<GoTween> list)
	{
		foreach (var item in items)
			item?.CollectWithTarget(target, list);
	}
}

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal float delay;
	public GoEaseType easeType;
	internal GoUpdateType updateType;
	internal bool isFrom;
	internal Action<AbstractGoTween> onIterationStartHandler, onIterationEndHandler, onUpdateHandler, onCompleteHandler;

	public GoTweenConfig position(UnityEngine.Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig localPosition(UnityEngine.Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
	}

	public GoTweenConfig scale(UnityEngine.Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new UnityEngine.Vector3(endValue, endValue, endValue), isRelative);
	}

	/// <summary>Turns by Euler angles, so more than a full turn is kept.</summary>
	public GoTweenConfig rotation(UnityEngine.Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new EulersTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig rotation(UnityEngine.Quaternion endValue, bool isRelative = false)
	{
		return addTweenProperty(new RotationTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig eulerAngles(UnityEngine.Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new EulersTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None)
	{
		return addTweenProperty(new PositionPathTweenProperty(path, isRelative, lookAtType));
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig shake(UnityEngine.Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty property)
	{
		tweenProperties.Add(property);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }

	public GoTweenConfig setUpdateType(GoUpdateType updateType) { this.updateType = updateType; return this; }

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }

	/// <summary>-1 loops for ever.</summary>
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onIterationStart(Action<AbstractGoTween> handler) { onIterationStartHandler = handler; return this; }

	public GoTweenConfig onIterationEnd(Action<AbstractGoTween> handler) { onIterationEndHandler = handler; return this; }

	public GoTweenConfig onUpdate(Action<AbstractGoTween> handler) { onUpdateHandler = handler; return this; }

	public GoTweenConfig onComplete(Action<AbstractGoTween> handler) { onCompleteHandler = handler; return this; }
}
