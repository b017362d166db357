// Stand-in for the spline-controller asset: its static GetTransforms gives a spline's nodes, the children of the root in name order.
using System.Collections.Generic;
using UnityEngine;

public class SplineController : MonoBehaviour
{
	/// <summary>The root's children, ordered by name with numbers compared by value ("Node2" before "Node10").</summary>
	public static Transform[] GetTransforms(Transform root)
	{
		if (root == null)
			return new Transform[0];
		List<Transform> nodes = new List<Transform>();
		for (int i = 0; i < root.childCount; i++)
			nodes.Add(root.GetChild(i));
		nodes.Sort((a, b) => CompareNames(a.name, b.name));
		return nodes.ToArray();
	}

	static int CompareNames(string a, string b)
	{
		int i = 0, j = 0;
		while (i < a.Length && j < b.Length)
		{
			if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
			{
				int si = i, sj = j;
				while (i < a.Length && char.IsDigit(a[i])) i++;
				while (j < b.Length && char.IsDigit(b[j])) j++;
				string na = a.Substring(si, i - si).TrimStart('0');
				string nb = b.Substring(sj, j - sj).TrimStart('0');
				if (na.Length != nb.Length)
					return na.Length.CompareTo(nb.Length);
				int c = string.CompareOrdinal(na, nb);
				if (c != 0)
					return c;
			}
			else
			{
				int c = a[i].CompareTo(b[j]);
				if (c != 0)
					return c;
				i++;
				j++;
			}
		}
		return (a.Length - i).CompareTo(b.Length - j);
	}
}
