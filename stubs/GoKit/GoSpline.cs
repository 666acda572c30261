// Stand-in for GoKit's GoSpline: a path through nodes (straight for two nodes or when asked, else a
// smooth Catmull-Rom curve through every node), walked by arc length. A named path is read from a
// Resources text asset (e.g. Resources/<name>.txt) holding a JSON list of [x, y, z] nodes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	const int StepsPerSegment = 16;
	readonly List<Vector3> nodes;
	readonly bool straightLines;
	List<Vector3> samples;
	List<float> distances;

	public GoSpline(Vector3[] nodes, bool straightLines = false) : this(new List<Vector3>(nodes), straightLines) { }

	public GoSpline(List<Vector3> nodes, bool straightLines = false)
	{
		this.nodes = new List<Vector3>(nodes);
		this.straightLines = straightLines;
	}

	public GoSpline(string pathAssetName, bool straightLines = false)
	{
		nodes = new List<Vector3>();
		this.straightLines = straightLines;
		var asset = Resources.Load<TextAsset>(pathAssetName);
		if (asset == null)
		{
			Debug.LogWarning("GoSpline: no path asset named " + pathAssetName);
			return;
		}
		foreach (var node in Newtonsoft.Json.JsonConvert.DeserializeObject<float[][]>(asset.text))
			nodes.Add(new Vector3(node[0], node[1], node[2]));
	}

	public float pathLength { get; private set; }

	internal int nodeCount { get { return nodes.Count; } }

	/// <summary>Measures the path; done once, before the first point is asked for.</summary>
	public void buildPath()
	{
		if (samples != null)
			return;
		samples = new List<Vector3>();
		distances = new List<float>();
		if (nodes.Count == 0)
			return;
		samples.Add(nodes[0]);
		distances.Add(0f);
		for (int i = 0; i < nodes.Count - 1; i++)
		{
			int steps = straightLines || nodes.Count == 2 ? 1 : StepsPerSegment;
			for (int s = 1; s <= steps; s++)
			{
				var point = SegmentPoint(i, (float)s / steps, steps == 1);
				pathLength += (point - samples[samples.Count - 1]).magnitude;
				samples.Add(point);
				distances.Add(pathLength);
			}
		}
	}

	/// <summary>The point at the fraction t (0..1) of the path's length.</summary>
	public Vector3 getPointOnPath(float t)
	{
		buildPath();
		if (samples.Count == 0)
			return Vector3.zero;
		if (samples.Count == 1 || pathLength <= 0f)
			return samples[0];
		float d = Math.Max(0f, Math.Min(1f, t)) * pathLength;
		int hi = distances.BinarySearch(d);
		if (hi >= 0)
			return samples[hi];
		hi = Math.Min(~hi, samples.Count - 1);
		int lo = hi - 1;
		float span = distances[hi] - distances[lo];
		float f = span > 0f ? (d - distances[lo]) / span : 0f;
		return samples[lo] + (samples[hi] - samples[lo]) * f;
	}

	Vector3 SegmentPoint(int i, float t, bool straight)
	{
		var p1 = nodes[i];
		var p2 = nodes[i + 1];
		if (straight)
			return p1 + (p2 - p1) * t;
		var p0 = i > 0 ? nodes[i - 1] : p1;
		var p3 = i + 2 < nodes.Count ? nodes[i + 2] : p2;
		float t2 = t * t, t3 = t2 * t;
		return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
	}
}
