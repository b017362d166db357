/*
 * Reads the role body config as one flat token list. The first record is kept apart as the name
 * record, and every later record is stored by its ID. Each record is an ID and a name, followed by
 * six counted sections of enum code and node name pairs: effect, ragdoll, mesh, weapon, hurt and
 * harm points. Data.ReadConfig advances a shared index by reference, so records must follow each
 * other with no separators. Each count must match its pairs exactly, or every later record is
 * misread.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleBodyData : Singleton<RoleBodyData>
{
    public class Data
    {
        /// <summary>
        /// 节点信息
        /// </summary>
        int m_iInfoID;
        string m_strName;

        Dictionary<CHILD_EFFECT_POINT, string> m_mapEffect = new Dictionary<CHILD_EFFECT_POINT, string>();
        Dictionary<CHILD_RAGDOLL_POINT, string> m_mapRagdoll = new Dictionary<CHILD_RAGDOLL_POINT, string>();
        Dictionary<CHILD_MESH_POINT, string> m_mapMesh = new Dictionary<CHILD_MESH_POINT, string>();
        Dictionary<CHILD_ARM_POINT, string> m_mapArm = new Dictionary<CHILD_ARM_POINT, string>();
        Dictionary<HARM_PART, string> m_mapHarm = new Dictionary<HARM_PART, string>();
        Dictionary<HURT_PART, string> m_mapHurt = new Dictionary<HURT_PART, string>();

        public int ID
        {
            get
            {
                return m_iInfoID;
            }
        }

        public string Name
        {
            get
            {
                return m_strName;
            }
        }

        /// <summary>
        /// These properties return the live maps, so a caller that edits them changes the shared
        /// singleton data.
        /// </summary>
        public Dictionary<CHILD_EFFECT_POINT, string> EffectPoint
        {
            get
            {
                return m_mapEffect;
            }
        }

        public Dictionary<CHILD_RAGDOLL_POINT, string> RagdollPoint
        {
            get
            {
                return m_mapRagdoll;
            }
        }

        public Dictionary<CHILD_MESH_POINT, string> MeshPoint
        {
            get
            {
                return m_mapMesh;
            }
        }

        public Dictionary<CHILD_ARM_POINT, string> ArmPoint
        {
            get
            {
                return m_mapArm;
            }
        }

        public Dictionary<HARM_PART, string> HarmPoint
        {
            get
            {
                return m_mapHarm;
            }
        }

        public Dictionary<HURT_PART, string> HurtPoint
        {
            get
            {
                return m_mapHurt;
            }
        }

        /// <summary>
        /// Reads one record starting at index and leaves index on the first token of the next
        /// record. For example, 7, Hero, 1, 2, Head, 0, 0, 0, 0, 0 gives one effect point (code 2
        /// to Head) and five empty maps, and moves index forward by 10.
        /// </summary>
        public void ReadConfig(List<string> infoList, ref int index)
        {
            m_iInfoID = int.Parse(infoList[index++]);           // 角色ID
            m_strName = infoList[index++];    // 角色名称
            
           // 特效
            m_mapEffect.Clear();
            // Each map is cleared first, so reusing a Data object replaces its points rather than
            // merging them. A code repeated within one section throws from Add.
            int size = 0;
            size = int.Parse(infoList[index++]);    // ID数量
            for (int i = 0; i < size; ++i)
            {          
                m_mapEffect.Add((CHILD_EFFECT_POINT)(int.Parse(infoList[index++])), infoList[index++]);
            }

            //布娃娃
            m_mapRagdoll.Clear();
            size = int.Parse(infoList[index++]);   // ID数量
            for (int i = 0; i < size; ++i)
            {
                m_mapRagdoll.Add((CHILD_RAGDOLL_POINT)(int.Parse(infoList[index++])), infoList[index++]);
            }

            //蒙皮
            m_mapMesh.Clear();
            size = int.Parse(infoList[index++]);   // ID数量
            for (int i = 0; i < size; ++i)
            {
                m_mapMesh.Add((CHILD_MESH_POINT)(int.Parse(infoList[index++])), infoList[index++]);// 节点绑定点
            }

            //武器绑定
            m_mapArm.Clear();
            size = int.Parse(infoList[index++]);   // ID数量
            for (int i = 0; i < size; ++i)
            {
                m_mapArm.Add((CHILD_ARM_POINT)(int.Parse(infoList[index++])), infoList[index++]);// 节点绑定点
            }

            //受击点-选中
            m_mapHurt.Clear();
            // The hurt section comes before the harm section in the file, which is the reverse of
            // the field order above.
            size = int.Parse(infoList[index++]);   // ID数量
            for (int i = 0; i < size; ++i)
            {
                HURT_PART ptPart = (HURT_PART)(int.Parse(infoList[index++]));             // 部位
                string strPoint = infoList[index++];      // 绑定点

                m_mapHurt.Add(ptPart, strPoint);
            }

            //受击点-伤害
            m_mapHarm.Clear();
            size = int.Parse(infoList[index++]);   // ID数量
            for (int i = 0; i < size; ++i)
            {
                m_mapHarm.Add((HARM_PART)(int.Parse(infoList[index++])), infoList[index++]);
            }
        }
    };


    private Dictionary<int, Data> bodyInfo = new Dictionary<int, Data>();
    private Data bodyName;
    private const string MODEL_CONFIG = "conf/RoleBodyInfoConfig";

    public RoleBodyData()
    {
        ReadData();
    }

    /// <summary>
    /// Returns null for an unknown ID. The first record is never in bodyInfo, so its ID is not
    /// found here unless a later record repeats it.
    /// </summary>
    public Data GetBodyInfo(int id)
    {
	    if (bodyInfo.ContainsKey(id))
	    {
		    return bodyInfo[id];
	    }

        return null;
    }

    /// <summary>
    /// Returns the first record in the file, which is read with the same layout as the others.
    /// </summary>
    public Data GetName()
    {
        return bodyName;
    }

    /// <summary>
    /// A second call re-adds the same IDs to bodyInfo, and Add throws on them.
    /// </summary>
    public void ReadData()
    {
	    List<string> infoList = new List<string>();
	    infoList = UnityUtility.UtilityLoader.LoadConfText(MODEL_CONFIG);
	    int index = 0;

	    bodyName = new Data();
        bodyName.ReadConfig(infoList, ref index);

        // Stops only when index reaches the end exactly. A truncated last record throws index out
        // of range instead of being skipped.
        while (index < infoList.Count)
        {
            Data data = new Data();
            data.ReadConfig(infoList, ref index);

            bodyInfo.Add(data.ID, data);
        }
    }
}
