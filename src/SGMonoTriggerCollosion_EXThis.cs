/*
 * After the player enters this trigger and m_fDelayTime passes, runs the parameterless Excute of
 * every other gate component on the same GameObject. It then turns Update off until the next
 * entry.
 */
using UnityEngine;

/// <summary>
/// 触发功能器
/// 标志点触发功能器 
/// </summary>
[RequireComponent(typeof(Collider))]
public class SGMonoTriggerCollosion_EXThis : StageGateMonoBase
{
    public float m_fDelayTime;
    bool m_bCanGO;             //使能开关
    float m_fStartTime;        //计时开关   
    private Role triggerRole;

    protected override void Start()
    {
        // Update stays off until the player enters, so no time is checked before then.
        this.enabled = false;
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
	    // This component is in the array too, so the loop below skips it to avoid calling itself
	    // again.
	    StageGateMonoBase[] sgArrary = base.GetComponents<StageGateMonoBase>();
	    if(sgArrary == null)
	    {
		    return false;
	    }
	    foreach (StageGateMonoBase sg  in sgArrary)
	    {
	        if(sg != this)
	        sg.Excute();
	    }
        m_bCanGO = false;
        this.enabled = false;
		return true;
    }

    void Update()
    {
        // Re-entering during the wait moves m_fStartTime forward, so the delay counts from the
        // latest entry.
        if (m_bCanGO && GameTime.time - m_fStartTime >= m_fDelayTime)
        {
            m_bCanGO = false;
            Excute();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        Role curRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (null != curRole)
        {
			if (curRole is Player)
			{
				triggerRole = curRole;
                //触发器就绪
                this.enabled = true;
                //若触发，开始倒计时
				m_bCanGO = true;
                //消除浮点差异，记录计时
                m_fStartTime = GameTime.time;
			}
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
    }
}
