// Stand-in for the camera-path asset's CameraPathByBezier: a Bezier curve through its "Path Point N" children and the target a camera on it looks at.
using System.Collections.Generic;
using UnityEngine;

public class CameraPathByBezier : MonoBehaviour
{
	/// <summary>What the moving object faces (none: it keeps its rotation).</summary>
	public Transform target;

	/// <summary>The control points: the children named "Path Point N", by N.</summary>
	public Vector3[] GetPoints()
	{
		List<KeyValuePair<int, Vector3>> points = new List<KeyValuePair<int, Vector3>>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform c = transform.GetChild(i);
			int n;
			if (c.name.StartsWith("Path Point") && int.TryParse(c.name.Substring(10).Trim(), out n))
				points.Add(new KeyValuePair<int, Vector3>(n, c.position));
		}
		points.Sort((a, b) => a.Key.CompareTo(b.Key));
		Vector3[] result = new Vector3[points.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = points[i].Value;
		return result;
	}

	/// <summary>The point at t (0..1) of the Bezier curve whose control points are the path points.</summary>
	public Vector3 GetPathPosition(float t)
	{
		Vector3[] p = GetPoints();
		if (p.Length == 0)
			return transform.position;
		t = Mathf.Clamp01(t);
		for (int n = p.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
				p[i] = Vector3.Lerp(p[i], p[i + 1], t);
		}
		return p[0];
	}
}
