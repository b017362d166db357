/*
 * Evaluates a cubic curve from four control points given to the constructor, as a·t³ + b·t² + c·t
 * plus the first point on each axis. GetPoint calls Check first, which rebuilds the coefficients
 * through Set only when a control point differs from the cached copy in PartsB.
 */
using UnityEngine; 

public class Bezier
{
	#region PrivateField
	private Vector3[] PartsA= new Vector3[4];
	private Vector3[] PartsB = new Vector3[]{Vector3.zero,Vector3.zero,Vector3.zero,Vector3.zero};
	private float[] a = new float[3];
	private float[] b = new float[3]; 
	private float[] c = new float[3]; 
	#endregion
	
	
	#region CTOR
	public Bezier(Vector3 v0,Vector3 v1,Vector3 v2,Vector3 v3)
	{
		PartsA[0] = v0;
		PartsA[1] = v1;
		PartsA[2] = v2;
		PartsA[3] = v3;
	}
	#endregion
	
	
	#region PublicMethod
	public Vector3 GetPoint(float fTime)
	{
		Check();
		float t2 = fTime * fTime;
		float t3 = fTime * fTime * fTime;
		float x = a[0] * t3 + b[0] * t2 + c[0] * fTime + PartsA[0].x;
		float y = a[1] * t3 + b[1] * t2 + c[1] * fTime + PartsA[0].y;
		float z = a[2] * t3 + b[2] * t2 + c[2] * fTime + PartsA[0].z;
		return new Vector3(x,y,z);
	}
	#endregion
	
	
	#region PrivateMethod
	private void Set()
	{
		// a + b + c always equals the fourth point minus the first, so t = 0 returns the first
		// point and t = 1 the fourth.
		c[0] = 3.0f * (PartsA[0].x + PartsA[1].x - PartsA[0].x);
		b[0] = 3.0f * (PartsA[3].x + PartsA[2].x - (PartsA[0].x + PartsA[1].x)) - c[0];
		a[0] = PartsA[3].x - PartsA[0].x - c[0] - b[0];
		c[1] = 3.0f * (PartsA[0].y + PartsA[1].y - PartsA[0].y);
		b[1] = 3.0f * (PartsA[3].y + PartsA[2].y - (PartsA[0].y + PartsA[1].y)) - c[1];
		a[1] = PartsA[3].y - PartsA[0].y - c[1] - b[1];
		c[2] = 3.0f * (PartsA[0].z + PartsA[1].z - PartsA[0].z);
		b[2] = 3.0f * (PartsA[3].z + PartsA[2].z - (PartsA[0].z + PartsA[1].z)) - c[2];
		a[2] = PartsA[3].z - PartsA[0].z - c[2] - b[2];
	}
	
	private void Check()
	{
		// PartsA is set only in the constructor, so the coefficients are computed at most once and
		// reused on later calls.
		if (PartsA[0] != PartsB[0] || PartsA[1] != PartsB[1] || PartsA[2] != PartsB[2] || PartsA[3] != PartsB[3])
		{
			Set();
			for (int i = 0; i < 4; ++i)
			{
				PartsB[i] = PartsA[i];
			}
		}
	}
	#endregion
}
