/*
 * A camera move played during a quick-time event: a list of keys, each a time and a camera offset
 * in the source role's space, measured from the point halfway between the source and the target.
 * Init takes the camera and both transforms; each Update puts the camera on the path between the
 * keys for the time since Init and turns it to the halfway point; Quit ends the move. After the last
 * key the camera stays there.
 */
using System.Collections.Generic;
using UnityEngine;

public class QTECamMovie
{
    public class Key
    {
        public float Time;
        public Vector3 Offset;
    }

    public int ID;
    public List<Key> Keys = new List<Key>();

    Transform m_cCamera;
    Transform m_cSource;
    Transform m_cTarget;
    float m_fStartTime;

    public void Init(Transform camera, Transform source, Transform target)
    {
        m_cCamera = camera;
        m_cSource = source;
        m_cTarget = target;
        m_fStartTime = GameTime.time;
    }

    public void Update()
    {
        if (m_cCamera == null || m_cSource == null || m_cTarget == null || Keys.Count == 0)
            return;

        float t = GameTime.time - m_fStartTime;
        Vector3 offset = Keys[Keys.Count - 1].Offset;
        for (int i = 0; i < Keys.Count; i++)
        {
            if (t <= Keys[i].Time)
            {
                if (i == 0)
                {
                    offset = Keys[0].Offset;
                }
                else
                {
                    Key a = Keys[i - 1];
                    Key b = Keys[i];
                    float span = b.Time - a.Time;
                    float k = span > 0f ? (t - a.Time) / span : 1f;
                    offset = Vector3.Lerp(a.Offset, b.Offset, k);
                }
                break;
            }
        }

        Vector3 center = (m_cSource.position + m_cTarget.position) * 0.5f;
        m_cCamera.position = center + m_cSource.rotation * offset;
        m_cCamera.LookAt(center);
    }

    public void Quit()
    {
        m_cCamera = null;
        m_cSource = null;
        m_cTarget = null;
    }
}
