/*
 * A drawing area: points drawn on a canvas (canvasMin..canvasMax, by default the unit square) are
 * mapped into the area min..max. Point maps x and y proportionally and keeps z.
 */
using UnityEngine;

public class DrawArea
{
    public Vector3 min;
    public Vector3 max;
    public Vector2 canvasMin = Vector2.zero;
    public Vector2 canvasMax = Vector2.one;

    public DrawArea(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public virtual Vector3 Point(Vector3 p)
    {
        float x = Mathf.Lerp(min.x, max.x, (p.x - canvasMin.x) / (canvasMax.x - canvasMin.x));
        float y = Mathf.Lerp(min.y, max.y, (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y));
        return new Vector3(x, y, p.z);
    }
}
