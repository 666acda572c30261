// Stand-in for iTween: paths through nodes (a Catmull-Rom curve through every node) and the tweens the
// code starts (MoveTo, ScaleTo, PunchScale), run by an iTween component on the moved object, which
// removes itself at the end and sends its "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	enum Kind
	{
		Move,
		Scale,
		PunchScale
	}

	Kind kind;
	Vector3 from, to;
	float time, elapsed;
	string onComplete;
	bool started;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, (Vector3)args["position"], args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f, args["oncomplete"] as string);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, scale, time, null);
	}

	/// <summary>Scale swells by amount and wobbles back to where it was.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.PunchScale, amount, time, null);
	}

	static void Launch(GameObject target, Kind kind, Vector3 to, float time, string onComplete)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.to = to;
		tween.time = time;
		tween.onComplete = onComplete;
	}

	void Update()
	{
		if (!started)
		{
			started = true;
			from = kind == Kind.Move ? transform.position : transform.localScale;
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		switch (kind)
		{
			case Kind.Move: transform.position = from + (to - from) * t; break;
			case Kind.Scale: transform.localScale = from + (to - from) * t; break;
			default: transform.localScale = from + to * (float)(Math.Sin(t * Math.PI * 3) * (1 - t)); break;
		}
		if (t < 1f)
			return;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete))
			gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
			return path[0];
		int segments = path.Length - 1;
		float position = Mathf.Clamp01(percent) * segments;
		int i = Math.Min((int)position, segments - 1);
		float t = position - i;
		var p0 = path[Math.Max(i - 1, 0)];
		var p1 = path[i];
		var p2 = path[i + 1];
		var p3 = path[Math.Min(i + 2, path.Length - 1)];
		float t2 = t * t, t3 = t2 * t;
		return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
	}

	/// <summary>The curve's length, measured in small steps.</summary>
	public static float PathLength(Vector3[] path)
	{
		float length = 0f;
		var previous = PointOnPath(path, 0f);
		int steps = path.Length * 20;
		for (int s = 1; s <= steps; s++)
		{
			var point = PointOnPath(path, (float)s / steps);
			length += (point - previous).magnitude;
			previous = point;
		}
		return length;
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(Transform target, Vector3[] path, float percent)
	{
		target.position = PointOnPath(path, percent);
	}
}

/// <summary>Stand-in for iTween's path editor component: a named list of nodes.</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = string.Empty;
	public System.Collections.Generic.List<Vector3> nodes = new System.Collections.Generic.List<Vector3>();
}
