/*
 * A level component that marks a fight-camera area: a region with a set of camera features (a
 * camera position and rotation relative to the area, a field of view and the time to move there).
 * It registers itself with BroadcastManager under AreaId when the level starts and leaves when
 * destroyed. Skills call ApplyFeature with a feature id from their table row: the main camera moves
 * from where it is to that feature over its time, then the callback (if any) is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightCameraArea : MonoBehaviour
{
    [Serializable]
    public class CameraFeature
    {
        public int ID;
        public Vector3 LocalPosition;
        public Vector3 LocalEuler;
        public float FieldOfView = 60f;
        public float MoveTime = 0.5f;
    }

    public int AreaId;
    public List<CameraFeature> Features = new List<CameraFeature>();

    CameraFeature m_cCurFeature;
    Callback m_cOnFinish;
    Vector3 m_vecFromPos;
    Quaternion m_qFromRot;
    float m_fFromFov;
    float m_fStartTime;

    void Start()
    {
        BroadcastManager.Instance.AddArea(AreaId, this);
    }

    void OnDestroy()
    {
        BroadcastManager.Instance.RemoveArea(AreaId);
    }

    public void ApplyFeature(int featureId)
    {
        ApplyFeature(featureId, null);
    }

    /// <summary>
    /// Starts the camera move to a feature; an unknown feature id only logs a warning.
    /// </summary>
    public void ApplyFeature(int featureId, Callback onFinish)
    {
        CameraFeature feature = Features.Find(f => f.ID == featureId);
        if (feature == null)
        {
            Debug.LogWarning("FightCameraArea " + AreaId + ": no camera feature " + featureId);
            return;
        }
        Camera cam = Camera.main;
        if (cam == null)
            return;

        m_cCurFeature = feature;
        m_cOnFinish = onFinish;
        m_vecFromPos = cam.transform.position;
        m_qFromRot = cam.transform.rotation;
        m_fFromFov = cam.fieldOfView;
        m_fStartTime = GameTime.time;
    }

    void LateUpdate()
    {
        if (m_cCurFeature == null)
            return;
        Camera cam = Camera.main;
        if (cam == null)
            return;

        float t = m_cCurFeature.MoveTime > 0f ? (GameTime.time - m_fStartTime) / m_cCurFeature.MoveTime : 1f;
        t = Mathf.Clamp01(t);
        Vector3 toPos = transform.TransformPoint(m_cCurFeature.LocalPosition);
        Quaternion toRot = transform.rotation * Quaternion.Euler(m_cCurFeature.LocalEuler);
        cam.transform.position = Vector3.Lerp(m_vecFromPos, toPos, t);
        cam.transform.rotation = Quaternion.Slerp(m_qFromRot, toRot, t);
        cam.fieldOfView = Mathf.Lerp(m_fFromFov, m_cCurFeature.FieldOfView, t);

        if (t >= 1f)
        {
            m_cCurFeature = null;
            Callback onFinish = m_cOnFinish;
            m_cOnFinish = null;
            if (onFinish != null)
                onFinish();
        }
    }
}
