/*
 * Keeps a working copy of position, rotation and velocity values for each Transform or Rigidbody,
 * so that repeated additions build on the stored number and not on what the engine reports back.
 * Each Get method seeds its entry from the object's current value the first time it is asked and
 * returns the same stored box afterwards. Add and Set change that box, and then the matching
 * Update method writes it to the object. Entries are never removed, so anything else that moves
 * the object is overwritten by the stored value on the next Add or Set.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;

public class StageManagerRot : Singleton<StageManagerRot>
{
    /// <summary>
    /// There are separate tables for local and world space, so the same transform can have one
    /// entry in each, tracked independently.
    /// </summary>
    public Dictionary<Transform, StaticVector3> m_LocalRots = new Dictionary<Transform, StaticVector3>();
    public Dictionary<Transform, StaticVector3> m_GlobalRots = new Dictionary<Transform,StaticVector3>();
    public Dictionary<Transform, StaticVector3> m_LocalPos = new Dictionary<Transform, StaticVector3>();
    public Dictionary<Transform, StaticVector3> m_GlobalPos = new Dictionary<Transform,StaticVector3>();
    public Dictionary<Rigidbody, StaticVector3> m_LocalVelPos = new Dictionary<Rigidbody, StaticVector3>();
    public Dictionary<Rigidbody, StaticVector3> m_GlobalVelPos = new Dictionary<Rigidbody,StaticVector3>();
    public Dictionary<Rigidbody, StaticVector3> m_LocalVelRots = new Dictionary<Rigidbody, StaticVector3>();
    public Dictionary<Rigidbody, StaticVector3> m_GlobalVelRots = new Dictionary<Rigidbody,StaticVector3>();

    public StaticVector3 GetRot(Transform obj, bool local)
    {
        if (local)
        {
            if(!m_LocalRots.ContainsKey(obj))
            {
                // Seeded only on first request; after that, the current localEulerAngles are never
                // read again.
                m_LocalRots.Add(obj, new StaticVector3(obj.transform.localEulerAngles));
            }

            return m_LocalRots[obj];
        }
        else
        {
            if (!m_GlobalRots.ContainsKey(obj))
            {
                m_GlobalRots.Add(obj, new StaticVector3(obj.transform.eulerAngles));
            }
            return m_GlobalRots[obj];
        }
    }
    public StaticVector3 GetVelRots(Rigidbody body, bool local)
    {
        if (local)
        {
            return null;
        }
        else
        {
            if (!m_GlobalVelRots.ContainsKey(body))
            {
                m_GlobalVelRots.Add(body, new StaticVector3(body.angularVelocity));
            }
            return m_GlobalVelRots[body];
        }
    }
    public StaticVector3 GetPos(Transform obj, bool local)
    {
        if (local)
        {
            if (!m_LocalPos.ContainsKey(obj))
            {
                m_LocalPos.Add(obj, new StaticVector3(obj.transform.localPosition));
            }
            return m_LocalPos[obj];
        }
        else
        {
            if (!m_GlobalPos.ContainsKey(obj))
            {
                m_GlobalPos.Add(obj, new StaticVector3(obj.transform.position));
            }
            return m_GlobalPos[obj];
        }
    }
    public StaticVector3 GetVelPos(Rigidbody body, bool local)
    {
        if (local)
        {
            if (!m_LocalVelPos.ContainsKey(body))
            {
                // Local velocity is stored in the body's own axes, converted from the world
                // velocity by InverseTransformDirection.
                m_LocalVelPos.Add(body, new StaticVector3(body.transform.InverseTransformDirection(body.velocity)));
            }
            return m_LocalVelPos[body];
        }
        else
        {
            if (!m_GlobalVelPos.ContainsKey(body))
            {
                m_GlobalVelPos.Add(body, new StaticVector3(body.velocity));
            }
            return m_GlobalVelPos[body];
        }
    }
   public void AddRot(Transform obj, bool local, Vector3 vector3)
    {
        // Working on the stored angles keeps them continuous. If the entry is seeded at (0,350,0),
        // adding (0,20,0) stores (0,370,0), and the next add builds on 370 even though Unity reads
        // the equivalent angle back as 10.
        GetRot(obj, local).value += vector3;
        UpdateRot(obj, local);
    }
   public void AddPos(Transform obj, bool local, Vector3 vector3)
   {
       // Position moves add to the stored value, so two AddPos calls of (1,0,0) from (0,0,0) leave
       // the object at (2,0,0) even if something else moved it meanwhile.
       GetPos(obj, local).value += vector3;
       UpdatePos(obj, local);
   }
    public void AddVelPos(Rigidbody body, bool local, Vector3 vector3)
   {
       GetVelPos(body, local).value += vector3;
       UpdateVelPos(body, local);
   }
    public void AddVelRots(Rigidbody body, bool local, Vector3 vector3)
    {
        GetVelRots(body, local).value += vector3;
        UpdateVelRots(body, local);
    }
   public void SetPos(Transform obj, bool local, Vector3 vector3)
   {
       GetPos(obj, local).value = vector3;
       UpdatePos(obj, local);
   }
    public void SetRot(Transform obj, bool local, Vector3 vector3)
   {
       GetRot(obj, local).value = vector3;
       UpdateRot(obj, local);
   }
    public void SetVelPos(Rigidbody body, bool local, Vector3 vector3)
   {
       GetVelPos(body, local).value = vector3;
       UpdateVelPos(body, local);
   }
    public void SetVelRot(Rigidbody body, bool local, Vector3 vector3)
    {
        GetVelRots(body, local).value = vector3;
        UpdateVelRots(body, local);
    }
    void UpdatePos(Transform obj, bool local)
    {
        if (local)
        {
            obj.localPosition = GetPos(obj, true).value;
        }
        else
        {
            obj.position = GetPos(obj, false).value;
        }
    }
    void UpdateRot(Transform obj, bool local)
    {
        if (local)
        {
            obj.localEulerAngles = GetRot(obj, true).value;
        }
        else
        {
            obj.eulerAngles = GetRot(obj, false).value;
        }
    }
    public void UpdateVelPos(Rigidbody body, bool local)
    {
        if (local)
        {
            body.velocity = body.transform.InverseTransformDirection(GetVelPos(body, true).value);
        }
        else
        {
			body.velocity = GetVelPos(body, false).value;
        }
    }
    public void UpdateVelRots(Rigidbody body, bool local)
    {
        body.angularVelocity = GetVelRots(body, false).value;
    }
}

/// <summary>
/// A class rather than a struct, so the dictionaries hold a shared reference and GetPos(obj,
/// local).value += v changes the stored entry. With a bare Vector3, that statement would only touch
/// a returned copy and is rejected by the compiler.
/// </summary>
public class StaticVector3
{
    public Vector3 value;
    public StaticVector3(Vector3 vec)
    {
		value = vec;
    }
}
