/*
 * Draws wireframe shapes with Gizmos lines: a 30-segment circle, a column made of two circles
 * joined by vertical lines, and a capsule outline made of four circles and six connecting lines.
 * The circle routine returns its points so the column can join them.
 */
using UnityEngine;
using UnityUtility;

public static class GizmosDrawFunction
{
	public static Vector3 [] Draw2DShpereLine(Vector3 position, Vector3 upDirection, float r)
	{
		var count = 30;
		var sourceList = new Vector3[count];
		sourceList[0] = UtilityFunction.GetAplombVector(upDirection);
		// 360 / 30 gives 12 degrees between points. Point i passes 12·i degrees, upDirection and
		// the vector from UtilityFunction.GetAplombVector to CMath.RotateVectorByAxe.
		float everyAngle = 360f / count;
		for (var i = 1; i < count; i++)
		{
			sourceList[i] = CMath.RotateVectorByAxe(everyAngle * i, upDirection, sourceList[0]);
		}
		var circleList = new Vector3[count];
		for (var i = 0; i < count; i++)
		{
			circleList[i] = position + sourceList[i] * r;
		}
		for (var i = 0; i < count - 1; i++)
		{
			Gizmos.DrawLine(circleList[i], circleList[i + 1]);
		}
		// Closes the loop from the last point back to the first.
		Gizmos.DrawLine(circleList[count - 1], circleList[0]);
        return circleList;

	}
	public static void DrawColumnLine(Vector3 bottomPosition, Vector3 upDirection,float height,float r)
	{
		var bottomList = Draw2DShpereLine(bottomPosition, upDirection, r);
        var topList=Draw2DShpereLine(bottomPosition + upDirection.normalized  * height, upDirection, r);
        Vector3 heightVector = upDirection.normalized * height;
        for (var i = 0; i < bottomList.Length; i++)

        {
            // Each bottom point is joined to the point height along the normalized up direction,
            // which is the matching point of the top circle.
            Gizmos.DrawLine(bottomList[i], bottomList[i] + heightVector);

        }
	}
	/// <summary>
	/// 画胶囊线性图形
	/// </summary>
	/// <param name="position">胶囊身子底端中心点</param>
	/// <param name="up">胶囊高度方法</param>
	/// <param name="forward">胶囊宽度方向</param>
	/// <param name="height">胶囊身子高度</param>
	/// <param name="width">胶囊宽度</param>
	/// <param name="r">两球体半径</param>
	public static void DrawCapsuleLine(Vector3 position, Vector3 up, Vector3 forward, float height, float width, float r)
	{
		up = up.normalized;
		forward = forward.normalized;
        // Example: height 4, r 1 and width 2 give topCenter = position + forward + up and
        // bottomCenter = topCenter − 2·up, and the width centres sit 2 units back along forward.
        Vector3 topCenter = position + forward * width * 0.5f + up * (height * 0.5f - r); //上部半球中心
		Vector3 bottomCenter = topCenter - up * (height - 2 * r);  //下部半球中心点
        Vector3 topWidthCenter = topCenter - forward * width; //上个宽度相对于topCenter偏移
        Vector3 bottomWidthCenter = bottomCenter - forward * width; //下个宽度相对于bottomCenter偏移
		Draw2DShpereLine(topCenter, forward, r);
		Draw2DShpereLine(bottomCenter, forward, r);
		Draw2DShpereLine(topWidthCenter, forward, r);
		Draw2DShpereLine(bottomWidthCenter, forward, r);
		Gizmos.DrawLine(topCenter, topWidthCenter);
        Gizmos.DrawLine(bottomCenter, bottomWidthCenter);
        // The circles are built around forward, so the side lines are offset by r along the
        // direction perpendicular to both forward and up.
        Vector3 rightDirection = Vector3.Cross(forward, up).normalized;
        Gizmos.DrawLine(topCenter + rightDirection * r, bottomCenter + rightDirection * r);
        Gizmos.DrawLine(topCenter - rightDirection * r, bottomCenter - rightDirection * r);
        Gizmos.DrawLine(topWidthCenter + rightDirection * r, bottomWidthCenter + rightDirection * r);
        Gizmos.DrawLine(topWidthCenter - rightDirection * r, bottomWidthCenter - rightDirection * r);

	}
}
