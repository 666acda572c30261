// Stand-in for GoKit's tween properties: each moves one value of the tween's target from its start
// (read when the tween starts, or by prepareForUse) to its end value, by the eased fraction.
using System;
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
	protected readonly bool isRelative;
	internal GoTween owner;
	internal bool isFrom;

	protected AbstractTweenProperty(bool isRelative)
	{
		this.isRelative = isRelative;
	}

	protected object target { get { return owner.target; } }

	/// <summary>Reads the start value from the target.</summary>
	public abstract void prepareForUse();

	/// <summary>Sets the target's value at the eased fraction (0 start, 1 end).</summary>
	public abstract void tick(float easedFraction);
}

/// <summary>A property whose value lerps between a start and an end.</summary>
public abstract class ValueTweenProperty<T> : AbstractTweenProperty
{
	readonly T value;
	protected T start, end;

	protected ValueTweenProperty(T value, bool isRelative) : base(isRelative)
	{
		this.value = value;
	}

	protected abstract T Read();
	protected abstract void Write(T v);
	protected abstract T Add(T a, T b);
	protected abstract T Lerp(T a, T b, float t);

	public override void prepareForUse()
	{
		T current = Read();
		T goal = isRelative ? Add(current, value) : value;
		start = isFrom ? goal : current;
		end = isFrom ? current : goal;
	}

	public override void tick(float easedFraction)
	{
		Write(Lerp(start, end, easedFraction));
	}
}

public abstract class Vector3TweenProperty : ValueTweenProperty<Vector3>
{
	protected Vector3TweenProperty(Vector3 value, bool isRelative) : base(value, isRelative) { }

	protected Transform transform { get { return (Transform)target; } }
	protected override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
	protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
}

public class PositionTweenProperty : Vector3TweenProperty
{
	readonly bool useLocalPosition;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative)
	{
		this.useLocalPosition = useLocalPosition;
	}

	protected override Vector3 Read() { return useLocalPosition ? transform.localPosition : transform.position; }

	protected override void Write(Vector3 v)
	{
		if (useLocalPosition) transform.localPosition = v;
		else transform.position = v;
	}
}

public class ScaleTweenProperty : Vector3TweenProperty
{
	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) { }

	protected override Vector3 Read() { return transform.localScale; }
	protected override void Write(Vector3 v) { transform.localScale = v; }
}

/// <summary>Turns through Euler angles, so turns of more than 360 degrees are kept.</summary>
internal class EulersTweenProperty : Vector3TweenProperty
{
	public EulersTweenProperty(Vector3 endValue, bool isRelative) : base(endValue, isRelative) { }

	protected override Vector3 Read() { return transform.eulerAngles; }
	protected override void Write(Vector3 v) { transform.eulerAngles = v; }
}

internal class RotationTweenProperty : ValueTweenProperty<Quaternion>
{
	public RotationTweenProperty(Quaternion endValue, bool isRelative) : base(endValue, isRelative) { }

	Transform transform { get { return (Transform)target; } }
	protected override Quaternion Read() { return transform.rotation; }
	protected override void Write(Quaternion v) { transform.rotation = v; }
	protected override Quaternion Add(Quaternion a, Quaternion b) { return a * b; }
	protected override Quaternion Lerp(Quaternion a, Quaternion b, float t) { return Quaternion.Slerp(a, b, t); }
}

/// <summary>A float field or property of the target, found by name.</summary>
public class FloatTweenProperty : ValueTweenProperty<float>
{
	readonly NamedMember member;

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(endValue, isRelative)
	{
		member = new NamedMember(propertyName);
	}

	protected override float Read() { return (float)member.Get(target); }
	protected override void Write(float v) { member.Set(target, v); }
	protected override float Add(float a, float b) { return a + b; }
	protected override float Lerp(float a, float b, float t) { return a + (b - a) * t; }
}

/// <summary>A Color field or property of the target, found by name.</summary>
public class ColorTweenProperty : ValueTweenProperty<Color>
{
	readonly NamedMember member;

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(endValue, isRelative)
	{
		member = new NamedMember(propertyName);
	}

	protected override Color Read() { return (Color)member.Get(target); }
	protected override void Write(Color v) { member.Set(target, v); }
	protected override Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

	protected override Color Lerp(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}

internal class NamedMember
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
	readonly string name;

	public NamedMember(string name)
	{
		this.name = name;
	}

	public object Get(object target)
	{
		var type = target.GetType();
		var property = type.GetProperty(name, Flags);
		if (property != null) return property.GetValue(target);
		var field = type.GetField(name, Flags);
		if (field != null) return field.GetValue(target);
		throw new MissingMemberException(type.FullName, name);
	}

	public void Set(object target, object value)
	{
		var type = target.GetType();
		var property = type.GetProperty(name, Flags);
		if (property != null) { property.SetValue(target, value); return; }
		var field = type.GetField(name, Flags);
		if (field != null) { field.SetValue(target, value); return; }
		throw new MissingMemberException(type.FullName, name);
	}
}

/// <summary>Moves the target transform along a GoSpline, optionally looking ahead along it.</summary>
internal class PositionPathTweenProperty : AbstractTweenProperty
{
	readonly GoSpline path;
	readonly GoLookAtType lookAtType;
	Vector3 offset;

	public PositionPathTweenProperty(GoSpline path, bool isRelative, GoLookAtType lookAtType) : base(isRelative)
	{
		this.path = path;
		this.lookAtType = lookAtType;
	}

	Transform transform { get { return (Transform)target; } }

	public override void prepareForUse()
	{
		path.buildPath();
		offset = isRelative ? transform.position : Vector3.zero;
	}

	public override void tick(float easedFraction)
	{
		if (path.nodeCount == 0)
			return;
		float t = isFrom ? 1f - easedFraction : easedFraction;
		var position = path.getPointOnPath(t) + offset;
		transform.position = position;
		if (lookAtType == GoLookAtType.NextPathNode)
		{
			float ahead = isFrom ? t - 0.01f : t + 0.01f;
			var direction = path.getPointOnPath(Math.Max(0f, Math.Min(1f, ahead))) + offset - position;
			if (direction.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.LookRotation(direction);
		}
	}
}

/// <summary>Shakes position, scale or Euler angles around the start, fading out, and ends at the start.</summary>
internal class ShakeTweenProperty : AbstractTweenProperty
{
	static readonly System.Random random = new System.Random();
	readonly Vector3 magnitude;
	readonly GoShakeType shakeType;
	readonly int frameMod;
	readonly bool useLocal;
	Vector3 start;
	int frame;

	public ShakeTweenProperty(Vector3 magnitude, GoShakeType shakeType, int frameMod, bool useLocal) : base(false)
	{
		this.magnitude = magnitude;
		this.shakeType = shakeType;
		this.frameMod = Math.Max(1, frameMod);
		this.useLocal = useLocal;
	}

	Transform transform { get { return (Transform)target; } }

	public override void prepareForUse()
	{
		start = Read();
	}

	public override void tick(float easedFraction)
	{
		if (easedFraction >= 1f || easedFraction <= 0f)
		{
			Write(start);
			return;
		}
		if (frame++ % frameMod != 0)
			return;
		float fade = 1f - easedFraction;
		Write(start + new Vector3(Jitter() * magnitude.x, Jitter() * magnitude.y, Jitter() * magnitude.z) * fade);
	}

	static float Jitter() { return (float)(random.NextDouble() * 2 - 1); }

	Vector3 Read()
	{
		switch (shakeType)
		{
			case GoShakeType.Scale: return transform.localScale;
			case GoShakeType.Eulers: return useLocal ? transform.localEulerAngles : transform.eulerAngles;
			default: return useLocal ? transform.localPosition : transform.position;
		}
	}

	void Write(Vector3 v)
	{
		switch (shakeType)
		{
			case GoShakeType.Scale: transform.localScale = v; break;
			case GoShakeType.Eulers: if (useLocal) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
			default: if (useLocal) transform.localPosition = v; else transform.position = v; break;
		}
	}
}
