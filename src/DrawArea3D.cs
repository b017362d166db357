/*
 * Maps a canvas point into the 3D area: x and y become 0–1 fractions of the canvas, then get
 * scaled into min–max and passed through matrix.
 */
using UnityEngine;
using UnityUtility;

/// <summary>
/// 绘图区域 3D
/// </summary>
public class DrawArea3D :DrawArea
{
    public Matrix4x4 matrix;

    public DrawArea3D(Vector3 min, Vector3 max, Matrix4x4 matrix) :
        base(min, max)
    {
        this.matrix = matrix;
    }

    public override Vector3 Point(Vector3 p)
    {
        // Unlike x and y, z is not normalized but still gets scaled and offset.
        return matrix.MultiplyPoint3x4(Vector3.Scale(new Vector3((p.x - canvasMin.x) / (canvasMax.x - canvasMin.x), (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y), p.z), max - min) + min);
    }
}
