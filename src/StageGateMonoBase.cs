/*
 * Base for every stage gate component: it keeps an enabled flag and an execution count. Both
 * Excute overloads return false when GetEnable refuses; otherwise they count the call and return
 * true, and subclasses do their own work after a true base result. Components with a positive id
 * register with StageGateIDManager in Awake. The static ExStage helpers run every gate component
 * found on a set of GameObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 每个关卡组件的基类
/// </summary>
public class StageGateMonoBase : MonoBehaviour
{
    public int id;    //在数据表中的ID

    /// <summary>
    /// Execution limit; 0 or less, as with the default -1, means unlimited.
    /// </summary>
    public int m_iExcuteMaxNum = -1;            //总数量
    protected bool m_bLoop = false;             //是否不停执行

    public bool m_bEnableExcute = true;        //激活   
    protected Role m_cRole;

    protected int m_iExcuteNowNum;         //激活首次计数
    public string m_sDescription;


    /// <summary>
    /// 初始化重置时间
    /// </summary>
    public virtual void Reset()
    {

    }
    // Use this for initialization
    protected virtual void Awake()
    {
        RegistStageGate();
    }
    
    protected virtual void Start()
    {
        
    }

    protected void RegistStageGate()
    {
        if (id > 0)
        {
            Singleton<StageGateIDManager>.GetInstance().RegistStageGate(this);
        }
    }

    public virtual void Setting(List<string> args)
    {
        // Every gate shares these first three arguments, so subclasses begin reading their own at
        // index 3.
        m_iExcuteMaxNum = System.Convert.ToInt32(args[0]);
        m_bEnableExcute = System.Convert.ToBoolean(args[1]);
        m_bLoop = System.Convert.ToBoolean(args[2]);
    }

    public virtual void SetEnable(bool value)
    {
        m_bEnableExcute = value;
    }

    public virtual void Load()
    {
    }
    public virtual void Save()
    {
    }
    /// <summary>
    /// 设置最大数量
    /// </summary>
    public void SetMaxExcuteNum(int num)
    {
        // The count is reset too, so a new limit allows that many executions from this point on.
        m_iExcuteMaxNum = num;
        m_iExcuteNowNum = 0;
    }
    /// <summary>
    /// 执行
    /// </summary>
    public virtual bool Excute(StageGateTriggerArgs args)
    {
        if (!GetEnable())
        {
            return false;
        }
        
        m_iExcuteNowNum ++;
        return true;
    }

    public virtual bool Excute()
    {
        if (!GetEnable())
        {
            return false;
        }

        m_iExcuteNowNum++;
        return true;
    }

    /// <summary>
    /// 受击触发
    /// </summary>
    public virtual void OnHit(FightInfo info)
    {
        
    }
    public virtual bool GetEnable()
    {
        //相关数据计算。
		if (m_bEnableExcute == false) 
		{
			return false;
		}

    	// With a limit of 2, the first two calls raise the count to 1 and then 2, and the third is
    	// refused because 2 >= 2.
    	if(m_iExcuteMaxNum > 0
    	    && ( m_iExcuteNowNum  >= m_iExcuteMaxNum))     //重复
    	{        		
    	    return false;
    	}
        return true;
       
    }

    public static void ExStageInGameObject(GameObject[] gameObjects)
    {
        if(gameObjects == null)
        {
            return;
        }
        foreach (GameObject ob in gameObjects)
        {
            if (ob != null)
            {
                // Runs every gate on each object, in the order GetComponents returns them.
                StageGateMonoBase[] gates = ob.GetComponents<StageGateMonoBase>();
                ExStage(gates);
            }
        }
    }

    public static void ExStageInGameObject(GameObject[] gameObjects, StageGateTriggerArgs e)
    {
        if (gameObjects == null)
        {
            return;
        }
        foreach (GameObject ob in gameObjects)
        {
            if (ob != null)
            {
                StageGateMonoBase[] gates = ob.GetComponents<StageGateMonoBase>();
                ExStage(gates, e);
            }
        }
    }

    public static void ExStage(StageGateMonoBase[] stageGate)
    {
        if (stageGate == null)
        {
            return;
        }
        foreach (StageGateMonoBase sg in stageGate)
        {
            sg.Excute();
        }
    }

    public static void ExStage(StageGateMonoBase[] stageGate,StageGateTriggerArgs e)
    {
        if (stageGate == null)
        {
            return;
        }
        foreach (StageGateMonoBase sg in stageGate)
        {
            sg.Excute(e);
        }
    }
}
