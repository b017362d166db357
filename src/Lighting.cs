/*
 * Draws an animated lightning line between two transforms with a LineRenderer. Each frame it
 * places the ends at PositionOffset in each transform's space, samples VerticleAmount points along
 * a curve through a midpoint raised by MiddHeight, and jitters them with time-scrolled Perlin
 * noise scaled by Scale. After LifeTime it fades the material's _TintColor alpha, then destroys
 * itself.
 */
using UnityEngine;

[AddComponentMenu(" 特效/闪电链")]
public class Lighting : MonoBehaviour {
    public Transform StartTrans;
    public Transform EndTrans;
    public Vector3 PositionOffset;
    public int VerticleAmount;
    public float Scale;
    public float Speed;
    public float MiddHeight;
    public float LifeTime = 2f;

    public bool EnableScaleFade = false;

    private Perlin noise;
    public LineRenderer lineRenderer;

    int verticleCount;

    bool isEnd = false;
    float timeCount = 0f;

	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();

        // Without a LineRenderer the component does nothing, because Update checks the same field.
        if (lineRenderer == null) return;

		lineRenderer.receiveShadows = false;
		lineRenderer.castShadows = false;
		lineRenderer.useWorldSpace = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (lineRenderer == null) return;

        // A LifeTime of zero or less never ends.
        if (LifeTime > 0f)
        {
            if (!isEnd)
            {
                timeCount += GameTime.deltaTime;
                if (timeCount >= LifeTime)
                {
                    isEnd = true;
                }
            }
            else
            {
                    // A material without _TintColor cannot fade, so the object is removed at once.
                    if (!lineRenderer.material.HasProperty("_TintColor"))
                    {
                        GameObject.Destroy(gameObject);
                        return;
                    }

                    Color color = lineRenderer.material.GetColor("_TintColor");
                    // Alpha drops by 0.5 per second, so a fully opaque line fades out in 2
                    // seconds.
                    color.a -= GameTime.deltaTime * 0.5f;
                    color.a = Mathf.Clamp(color.a, 0, 1);
                    lineRenderer.material.SetColor("_TintColor", color);
                    if (color.a <= 0)
                    {
                        GameObject.Destroy(gameObject);
                    }
            }
        }

        if (StartTrans == null || EndTrans == null)
            return;

        if (StartTrans.position == EndTrans.position)
        {
            // Coincident ends flatten the curve, and the field stays zero from then on.
            MiddHeight = 0f;
        }

        if (noise == null)
        {
            noise = new Perlin();
        }

        Vector3 startPos = StartTrans.TransformPoint(PositionOffset);
        Vector3 endPos = EndTrans.TransformPoint(PositionOffset);

        verticleCount = 2 + VerticleAmount;
        lineRenderer.SetVertexCount(verticleCount);

        lineRenderer.SetPosition(0, startPos);
        lineRenderer.SetPosition(verticleCount - 1, endPos);
        float time = GameTime.time;
        // Each axis scrolls at its own rate, so the three offsets move independently.
        float timeX = time * Speed * 0.1365143f;
        float timeY = time * Speed * 1.21688f;
        float timeZ = time * Speed * 2.5564f;

        Vector3 middPoint = (startPos + endPos) / 2.0f;
        Vector3 middVerticlePoint = middPoint + new Vector3(0, MiddHeight, 0);


        for (int i = 0; i < VerticleAmount; i++)
        {
            // Points sit at fractions (i+1)/(VerticleAmount+1) along the path; with 3 points they
            // fall at 0.25, 0.5 and 0.75, leaving the ends to the first and last vertices.
            Vector3 midPos = iTween.PointOnPath(new Vector3[]{ 
                startPos, 
                middVerticlePoint,
                endPos
            }, (float)(i + 1) / (float)(VerticleAmount + 1));

            Vector3 noisePos = new Vector3(noise.Noise(timeX + midPos.x, timeX + midPos.y, timeX + midPos.z),
                noise.Noise(timeY + midPos.x, timeY + midPos.y, timeY + midPos.z),
                noise.Noise(timeZ + midPos.x, timeZ + midPos.y, timeZ + midPos.z));

            midPos += noisePos * Scale;

            lineRenderer.SetPosition(i + 1, midPos);
        }
	}

}
