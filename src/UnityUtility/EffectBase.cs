/*
 * Base of every effect object that EffectManager creates. It holds the effect's instance id, its
 * kind (m_sEffectType, the effect table's type code), the object it is bound to or follows, and
 * its start time and lifetime in game time (a lifetime of zero or less keeps the effect until it is
 * deleted). ColliderProperty is the hit-test part of the effect: skills start and stop it with
 * their fight info and receive its collisions through a callback.
 */
using UnityEngine;

namespace UnityUtility
{
    public class EffectBase : MonoBehaviour
    {
        public int m_iId;
        public int m_sEffectType;
        public GameObject m_goTarget;
        public float m_fStartTime;
        public float m_fLastTime;

        EffectColliderProperty m_cColliderProperty;

        /// <summary>
        /// The collider part on the effect object, added on first use when the prefab has none.
        /// </summary>
        public EffectColliderProperty ColliderProperty
        {
            get
            {
                if (m_cColliderProperty == null)
                {
                    m_cColliderProperty = gameObject.GetComponent<EffectColliderProperty>();
                    if (m_cColliderProperty == null)
                        m_cColliderProperty = gameObject.AddComponent<EffectColliderProperty>();
                }
                return m_cColliderProperty;
            }
        }
    }
}
