/*
 * Base for hit checks. Start builds a timeline that calls OpenCheck and CloseCheck at set times,
 * plus a harm updater chosen by frequencyType, and Update ticks both every frame. Subclasses
 * switch their detection on and off in those overrides and feed the targets they find to
 * harmUpdate. SetHarmInfo passes the attacker's FightInfo along and takes orgType from the role's
 * organization module.
 */
using UnityEngine;

public class HarmObjectBase : MonoBehaviour
{
    public float startCheckTime;
    public float lastCheckTime;

    public ORG_TYPE orgType;
    public HARM_FREQUENCY_TYPE frequencyType;

    public LayerMask effectiveLayer;
    public int maxTouchTimes = 0;
    protected int touchTimes = 0;

    protected FightInfo m_cFightInfo = null;

    protected HarmUpdateBase harmUpdate;

    protected TimeLineEvent timeEvent = null;


    protected virtual void Start()
    {
        // Detection starts closed until the timeline opens it.
        CloseCheck();

        // If SetCheckTime was called before Start, its times are kept; otherwise the inspector
        // times are used.
        if (timeEvent == null)
        {

            SetCheckTime(startCheckTime, lastCheckTime);

        }

        harmUpdate = HarmUpdateBase.CreatHarmUpdate(frequencyType);
        // This carries over fight info set before Start, when harmUpdate did not exist yet.
        harmUpdate.SetHarmInfo(m_cFightInfo);
    }

    protected virtual void Update()
    {
        timeEvent.Update();
        harmUpdate.Update();
    }

    public virtual void Reset()
    {
        harmUpdate.Reset();
        timeEvent.Reset();
    }

    public virtual void SetHarmInfo(FightInfo fightInfo)
    {

        m_cFightInfo = fightInfo;

        if (harmUpdate != null)
        {
            harmUpdate.SetHarmInfo(fightInfo);
        }

        if (fightInfo != null && fightInfo._role != null)
        {
            ModOrganization modOrg = fightInfo._role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            orgType = modOrg.OrgType;
        }

    }

    public void SetCheckTime(float startCheckTime, float lastCheckTime)
    {

        if (timeEvent == null)
        {
            timeEvent = new TimeLineEvent();
        }

        //设置总共可以运作时间
        timeEvent.Reset();
        // The timeline never runs out on its own, so only its events bound the check. For example,
        // start 0.2 with last 0.3 opens at 0.2 and closes at 0.5.
        timeEvent.Time = float.MaxValue;

        //设置在可以运作时间里开始运作 的 时间点
        timeEvent.AddEvent(OpenCheck, startCheckTime);

        //设置结束时间
        if (lastCheckTime > 0)
        {
            // When lastCheckTime is zero or below, no close is scheduled and the check stays open.
            timeEvent.AddEvent(CloseCheck, startCheckTime + lastCheckTime);
        }
    }

    public virtual void OpenCheck()
    {

    }

    public virtual void CloseCheck()
    {

    }

    void Destroy()
    {
        GameObject.Destroy(gameObject);
    }

    protected bool CheckTouchTimesOut()
    {
        // A maxTouchTimes of zero or less means no limit; with 3, the third touch destroys the
        // object and returns true.
        if (maxTouchTimes > 0)
        {
            touchTimes++;
            if (touchTimes >= maxTouchTimes)
            {
                GameObject.Destroy(gameObject);
                return true;
            }
        }

        return false;
    }

    public virtual void IgnoreLayer(int layer)
    {

    }

    /// <summary>
    /// 必须要在 HarmUpdate 实现后调用
    /// </summary>
    /// <param name="hurt"></param>
    public void AddHurtCall(DoHurt hurt)
    {
        // Calls made before Start are dropped, because harmUpdate is created there.
        if (harmUpdate != null)
        {
            harmUpdate.AddHurtCall(hurt);
        }
    }

    /// <summary>
    /// 必须要在 HarmUpdate 实现后调用
    /// </summary>
    /// <param name="hurt"></param>
    public void SetHurtCall(DoHurt hurt)
    {
        if (harmUpdate != null)
        {
            harmUpdate.SetHurtCall(hurt);
        }
    }

    public void RemoveHurtCall(DoHurt hurt)
    {
        if (harmUpdate != null)
        {
            harmUpdate.RemoveHurtCall(hurt);
        }
    }

}
