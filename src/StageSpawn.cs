/*
 * Spawns a configured list of prefabs when it receives the create command, then fires OnActive.
 * Each SpawnInfo instantiates its prefab and marks the new hierarchy dynamic. It then activates
 * the object and calls Read on every StageState found in it. There is no state guard, so every
 * create command spawns the whole list again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("关卡2/AI/发射某个物体")]
public class StageSpawn : StageState
{
    #region enum
    protected const int StateActive = 0;
    public override string GetGroup(string str) { return base.GetGroup("关卡2/刷怪/"); }
    public override string GetTitle() { return "发射某个物体"; }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string,int>();
        dict.Add("创造物体",StateActive);
        return dict;
    }
    #endregion

    #region param
    public StageGateTriggerArgsCombine[] OnActive;

    [Serializable]
    public class SpawnInfo
    {
        [Serializable]
        public enum Type
        {
            Local,World
        }
        public GameObject m_Prefab;
        public Vector3 m_SpawnPos = new Vector3(0,0,0);
        public Vector3 m_SpawnRot = new Vector3(0, 0, 0);
        /// <summary>
        /// With Local, m_SpawnPos and m_SpawnRot are reapplied after parenting as local values
        /// relative to m_Parent. With World they stay as the world pose passed to the instantiate
        /// call.
        /// </summary>
        public Type m_SpawnType=Type.Local;
        public Transform m_Parent = null;

        #region World

        public void Spawn()
        {
            if(m_Prefab != null)
            {
                GameObject go = LoadMachine.InstantiateObject(m_Prefab, m_SpawnPos, Quaternion.Euler(m_SpawnRot)) as GameObject;
                StageState.SetDynimicRecursively(go, true);
                go.SetActive(true);
                if (m_SpawnType == Type.Local)
                {
                    // A null m_Parent leaves the object at the scene root, where the local values
                    // equal world values.
                    go.transform.parent = m_Parent;
                    go.transform.localPosition = m_SpawnPos;
                    go.transform.localEulerAngles = m_SpawnRot;
                }
                foreach (StageState ss in go.GetComponentsInChildren<StageState>())
                {
                    ss.Read(); 
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("no such prefab", m_Prefab));
            }
        }
        #endregion
    }
    public List<SpawnInfo> m_SpawnInfos = new List<SpawnInfo>();

    #endregion

    #region UntiyOverFunc
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            m_State = StateActive;
            // Entries spawn in list order, and OnActive fires only after all of them have been
            // created.
            foreach(SpawnInfo info in m_SpawnInfos)
            {
                info.Spawn();
            }
            
            StageExParam.ExParam(OnActive);
        }
        return true;
    }
    #endregion

}
