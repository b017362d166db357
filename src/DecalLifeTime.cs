/*
 * Destroys the GameObject it sits on after a set life, optionally first fading the child mesh's
 * vertex alpha from 1 to 0. Each frame it waits for a child MeshFilter and counts the life time.
 * After that it either destroys the object at once when the fade time is zero, or keeps writing a
 * white colour array with falling alpha back to the mesh.
 */
using UnityEngine;

public class DecalLifeTime : MonoBehaviour
{
    private Mesh mesh;
    /// <summary>
    /// The life defaults to 5 s and the fade to 0, so without SetLifeTime the object is destroyed
    /// after 5 s with no fade.
    /// </summary>
    private float m_lifeTime = 5;
    private float m_fadeTime;
    private float timeCount = 0;
    private bool fade = false;
    private Color[] m_colors;

    void Start()
    {

    }

    void Update()
    {
        if (mesh == null)
        {
            MeshFilter filter = GetComponentInChildren<MeshFilter>();
            if (filter != null)
            {
                // MeshFilter.mesh gives this filter its own mesh instance, so writing colours here
                // leaves the shared mesh asset unchanged.
                mesh = filter.mesh;
                // Sized from the mesh's current colour count. A mesh without vertex colours gives
                // an empty array, and the fading branch then destroys the object.
                m_colors = new Color[mesh.colors.Length];
                for (int i = 0; i < m_colors.Length; i++)
                {
                    m_colors[i] = Color.white;
                }
            }
            else
            {
                return;
            }
        }


        timeCount += Time.deltaTime;

        if (!fade)
        {
            if (timeCount >= m_lifeTime)
            {
                timeCount = 0;
                if (m_fadeTime <= 0)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    fade = true;
                }
            }
        }
        else
        {
            if (mesh.colors == null || mesh.colors.Length == 0)
            {
                Destroy(this.gameObject);
            }
            // Same ramp as DecalLifeData: with a 1 s fade, alpha is 0.75 at 0.25 s in.
            float alpha = Mathf.Lerp(1, 0, timeCount / m_fadeTime);
            for (int i = 0; i < m_colors.Length; i++)
            {
                m_colors[i].a = alpha;
            }
            mesh.colors = m_colors;
            if (alpha <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Does not reset the running count, so values set after the object has aged apply to time
    /// already elapsed.
    /// </summary>
    public void SetLifeTime(float lifeTime, float fadeTime)
    {
        m_lifeTime = lifeTime;
        m_fadeTime = fadeTime;
    }

    public void SetLifeTime(float lifeTime)
    {
        SetLifeTime(lifeTime, 0);
    }
}
