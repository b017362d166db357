/*
 * At Awake it registers its GameObject with StageGateManager under its name. Then, for each ID in
 * m_lstArgs, it adds the component named by that table record and passes it the record's
 * arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGateSetting : MonoBehaviour
{
    string m_strId;
    public List<string> m_lstArgs = new List<string>();

    // Use this for initialization
    void Awake()
    {
        m_strId = name;

        StageGateManager.GetInstance().AddSGObj(m_strId, gameObject);
        Create();
    }

    void Create()
    {
        foreach (string st in m_lstArgs)
        {
            // Each entry must be a numeric ID, and unknown IDs are logged and skipped. The named
            // class must derive from StageGateMonoBase, or the cast throws.
            int sgId = System.Convert.ToInt32(st);
            StageGateData sgData = StageGateTableManager.GetInstance().GetDataById(sgId);
            if (sgData == null)
            {
                Logger.Log(transform.name + " -- Can't find the script whose id is:" + sgId);
                continue;
            }
            StageGateMonoBase monoBase = (StageGateMonoBase)gameObject.AddComponent(sgData.ClassName);
            monoBase.Setting(sgData.Args);
        }
    }
}
