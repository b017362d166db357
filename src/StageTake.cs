/*
 * Carries objects with this trigger volume. A collider that passes Check on entry is parented
 * under this transform, and on exit it goes back to the parent it had before. m_Info maps each
 * carried transform to that previous parent and its local height at capture, and guards against
 * taking the same transform twice. Reset makes sure a trigger collider exists.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡2/简单/捕捉对象")]
public class StageTake : StageState
{
    public enum TakeType
    {
        Role,
        Object,
        RoleAndObject,
    }

    public TakeType m_TakeType;
    public Transform[] m_Objects;

    /// <summary>
    /// Keyed by the carried transform; TakeIt adds an entry on capture and removes it on release.
    /// </summary>
    private Dictionary<Transform, tagTakeInfo> m_Info = new Dictionary<Transform, tagTakeInfo>();

    protected override void Start()
    {
        base.Start();
    }

    public override void Reset()
    {
        base.Reset();

        if (collider == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;

        if (rigidbody != null)
        {
            rigidbody.useGravity = false;
        }
    }

    bool Check(Collider other)
    {
        // RoleAndObject accepts a collider that matches either rule: any role, or any transform
        // listed in m_Objects.
        if (m_TakeType == TakeType.Role || m_TakeType == TakeType.RoleAndObject)
        {
            Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
            if (role != null)
            {
                return true;
            }
        }
        if (m_TakeType == TakeType.Object || m_TakeType == TakeType.RoleAndObject)
        {
            foreach (Transform obj in m_Objects)
            {
                if (obj == other.transform)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
        if (Check(other))
        {
            TakeIt(other.transform, true);
        }
    }

    public struct tagTakeInfo
    {
        public Transform m_TranParent;
        public float m_Height;

        public tagTakeInfo(Transform tran, float height)
        {
            m_TranParent = tran;
            m_Height = height;
        }
    }

    public void TakeIt(Transform child, bool take)
    {
        if (take)
        {
            // Skipping known transforms keeps the first saved parent; Dictionary.Add would also
            // throw on a duplicate key.
            if (!m_Info.ContainsKey(child))
            {
                Transform pp = child.parent;
                child.parent = this.transform;
                // The height is read after reparenting, so it is relative to this transform.
                m_Info.Add(child, new tagTakeInfo(pp, child.localPosition.y));
            }
        }
        else
        {
            if (m_Info.ContainsKey(child))
            {
                child.parent = m_Info[child].m_TranParent;
                m_Info.Remove(child);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Exit is still handled while disabled if the transform is carried, so disabling does not
        // leave captured objects attached.
        if (!GetEnable() && !m_Info.ContainsKey(other.transform))
        {
            return;
        }
        if (Check(other))
        {
            TakeIt(other.transform, false);
        }
    }
}
