/*
 * Tracks one decal's vertex colours through a hold phase and then a linear alpha fade, with one
 * Update call per frame. Update returns false once the decal is finished, so that its owner can
 * drop it.
 */
using UnityEngine;

public class DecalLifeData
{
    private float timeCount = 0;
    private bool fade = false;

    public Color[] colors;
    public float m_stayTime;
    public float m_fadeTime;

    public DecalLifeData(Color color, int amount, float stayTime, float fadeTime)
    {
        // One entry per vertex, all starting at the given colour.
        colors = new Color[amount];
        for (int i = 0; i < amount; i++)
        {
            colors[i] = color;
        }
        m_stayTime = stayTime;
        m_fadeTime = fadeTime;
    }

    public bool Update()
    {
        // Null or empty colours mean the decal is already finished, which is also the state after
        // the fade ends.
        if (colors == null || colors.Length == 0)
        {
            return false;
        }
        timeCount += Time.deltaTime;

        if (!fade)
        {
            if (timeCount >= m_stayTime)
            {
                timeCount = 0;
                fade = true;
            }
        }
        else
        {
            // Example: with fadeTime 2, alpha is 0.75 at 0.5 s into the fade. A fadeTime of 0
            // makes the ratio infinite, Lerp clamps it, and the decal ends on its first fading
            // frame.
            float alpha = Mathf.Lerp(1, 0, timeCount / m_fadeTime);
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i].a = alpha;
            }
            if (alpha <= 0)
            {
                colors = null;
                return false;
            }
        }
        return true;
    }
}
