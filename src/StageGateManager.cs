/*
 * Maps string ids to GameObjects added through AddSGObj. Callers can execute or enable either all
 * gate components on such an object or one found by class name. Unknown ids log a warning for
 * execution and lookup, and SetEnable ignores them without a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡管理器负责管理关卡
/// </summary>
public class StageGateManager : Singleton<StageGateManager>
{
    //保存对象
    private Dictionary<string, GameObject> m_mapSGObj = new Dictionary<string, GameObject>();    
	
    public bool Process()
    {
        return true;
    }

    public bool Excute(string id)
    {
        if (m_mapSGObj.ContainsKey(id))
        {
            // Each component gets its parameterless Excute, so its own enabled flag and limit
            // decide whether it runs; the method returns true even when none of them run.
            StageGateMonoBase[] sgs = m_mapSGObj[id].GetComponents<StageGateMonoBase>();
            for (int i = 0; i < sgs.Length; i++)
            {
                sgs[i].Excute();
            }
            return true;
        }
        Debug.LogWarning("There is no GameObject by this Id.");
        return false;
    }

    public bool Excute(string id, string className)
    {
        if (m_mapSGObj.ContainsKey(id))
        {
            // GetComponent with a string looks the type up by name. A name that matches no
            // component gives null, which is skipped, but true is still returned.
            StageGateMonoBase sgs = (StageGateMonoBase)m_mapSGObj[id].GetComponent(className);
            if (sgs != null)
            {
                sgs.Excute();
            }
            return true;
        }
        Debug.LogWarning("There is no GameObject by this Id.");
        return false;
    }

    public void SetEnable(string id,bool value)
    {
        if (m_mapSGObj.ContainsKey(id))
        {
            StageGateMonoBase[] sgs = m_mapSGObj[id].GetComponents<StageGateMonoBase>();
            for (int i = 0; i < sgs.Length; i++)
            {
                sgs[i].SetEnable(value);
            }
        }
    }

    public void SetEnable(string id,string className, bool value)
    {
        if (m_mapSGObj.ContainsKey(id))
        {
            StageGateMonoBase sgs = (StageGateMonoBase)m_mapSGObj[id].GetComponent(className);
            sgs.SetEnable(value);

        }
    }

    /// <summary>
    /// 添加一个对象
    /// </summary>
    public bool AddSGObj(string id, GameObject go)
    {
        // The first object added under an id wins; later ones are rejected with a warning that
        // names the object.
        if (!m_mapSGObj.ContainsKey(id))
        {
            m_mapSGObj.Add(id, go);
            return true;
        }
        Debug.LogWarning(DU.Warning(go.name, "The StageGate Object id is already exist."));
        return false;
    }
   /// <summary>
   /// 清空
   /// </summary>

    public void ClearAll()
    {
        
    }

    /// <summary>
    /// 根据ID获取关卡对象
    /// </summary>
    public GameObject GetSGObjById(string id)
    {
        if (m_mapSGObj.ContainsKey(id))
        {
            return m_mapSGObj[id];
        }
        Debug.LogWarning("There is no GameObject in the mapList.");
        return null;
    }
}
