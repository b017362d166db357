/*
 * Clips a decal polygon, held as parallel vertex, normal and tangent arrays, against one plane, so
 * it can be applied plane by plane. It returns null when every vertex is on the negative side, the
 * same instance when none is, and otherwise a new polygon of the kept vertices plus the edge
 * crossing points, in the input's winding order.
 */
using UnityEngine;

public class DecalPolygon
{
	public int verticeCount;

	public Vector3[] normal;

	public Vector3[] vertice;

	public Vector4[] tangent;

	public DecalPolygon()
	{
		this.verticeCount = 0;
		// Each array has a fixed nine slots, so any polygon or clipped result must fit in nine
		// vertices, with verticeCount telling how many are in use.
		this.vertice = new Vector3[9];
		this.normal = new Vector3[9];
		this.tangent = new Vector4[9];
	}

	public static DecalPolygon ClipPolygonAgainstPlane(DecalPolygon polygon, Vector4 plane)
	{
		bool[] dropped = new bool[10];
		int droppedCount = 0;
		Vector3 planeNormal = new Vector3(plane.x, plane.y, plane.z);
		for (int i = 0; i < polygon.verticeCount; i++)
		{
			// A vertex is dropped when dot(vertex, normal) + w is negative, and a vertex lying
			// exactly on the plane is kept.
			dropped[i] = (Vector3.Dot(polygon.vertice[i], planeNormal) + plane.w < 0f);
			if (dropped[i])
			{
				droppedCount++;
			}
		}
		if (droppedCount == polygon.verticeCount)
		{
			return null;
		}
		if (droppedCount == 0)
		{
			return polygon;
		}
		DecalPolygon decalPolygon = new DecalPolygon();
		decalPolygon.verticeCount = 0;
		for (int i = 0; i < polygon.verticeCount; i++)
		{
			// Each edge runs from the previous vertex to the current one, and vertex 0 wraps back
			// to the last vertex.
			int prevIndex = (i != 0) ? (i - 1) : (polygon.verticeCount - 1);
			if (dropped[i])
			{
				if (!dropped[prevIndex])
				{
					Vector3 v = polygon.vertice[i];
					Vector3 v2 = polygon.vertice[prevIndex];
					Vector3 normalized = (v2 - v).normalized;
					// d is the distance from the dropped vertex v along the edge to the plane. For
					// plane (0,1,0,0), v (0,-1,0) and kept v2 (0,1,0), d = 1 and the new vertex is
					// (0,0,0); its tangent and normal move the same fraction of the edge toward the
					// kept vertex's values.
					float d = -(Vector3.Dot(planeNormal, v) + plane.w) / Vector3.Dot(planeNormal, normalized);
					decalPolygon.tangent[decalPolygon.verticeCount] = polygon.tangent[i] + (polygon.tangent[prevIndex] - polygon.tangent[i]) * (d / (v2 - v).magnitude);
					decalPolygon.vertice[decalPolygon.verticeCount] = v + (v2 - v).normalized * d;
					decalPolygon.normal[decalPolygon.verticeCount] = polygon.normal[i] + (polygon.normal[prevIndex] - polygon.normal[i]) * (d / (v2 - v).magnitude);
					decalPolygon.verticeCount++;
				}
			}
			else
			{
				if (dropped[prevIndex])
				{
					Vector3 v = polygon.vertice[prevIndex];
					Vector3 v2 = polygon.vertice[i];
					Vector3 normalized = (v2 - v).normalized;
					float d = -(Vector3.Dot(planeNormal, v) + plane.w) / Vector3.Dot(planeNormal, normalized);
					decalPolygon.tangent[decalPolygon.verticeCount] = polygon.tangent[prevIndex] + (polygon.tangent[i] - polygon.tangent[prevIndex]) * (d / (v2 - v).magnitude);
					decalPolygon.vertice[decalPolygon.verticeCount] = v + (v2 - v).normalized * d;
					decalPolygon.normal[decalPolygon.verticeCount] = polygon.normal[prevIndex] + (polygon.normal[i] - polygon.normal[prevIndex]) * (d / (v2 - v).magnitude);
					decalPolygon.verticeCount++;
				}
				decalPolygon.tangent[decalPolygon.verticeCount] = polygon.tangent[i];
				decalPolygon.vertice[decalPolygon.verticeCount] = polygon.vertice[i];
				decalPolygon.normal[decalPolygon.verticeCount] = polygon.normal[i];
				decalPolygon.verticeCount++;
			}
		}
		return decalPolygon;
	}
}
