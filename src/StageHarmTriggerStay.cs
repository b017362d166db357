/*
 * Hurts qualifying characters at once on entry and then again and again while they stay, throttled
 * by one timer shared by every collider in the zone. OnTriggerEnter hits and restarts the timer.
 * Update advances the timer with GameTime; FixedUpdate zeroes it once it reaches m_DeltaTime and
 * opens a window for that one physics step. OnTriggerStay hits only inside that window, so each
 * staying character is hurt once per interval.
 */
using UnityEngine;

[AddComponentMenu("关卡2/伤害/停留碰撞伤害")]
[RequireComponent(typeof(Collider))]
public class StageHarmTriggerStay : StageState
{
    /// <summary>
    /// 消失类型
    /// </summary>
    public enum DispearType
    {
        Never,
        Once,
    }

    /// <summary>
    /// 伤害类型
    /// </summary>
    public enum HarmType
    {
        Once,
        Frequency,
    }
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateHarm = 2;

    public StageGateTriggerArgsCombine[] OnHarm;
    private FightInfo m_FightInfo;
    public float m_HarmPercent;

    public ORG_TYPE m_OrgType;
    public HarmType m_HarmType;
    public DispearType m_DispearType;
    public StageTriggerMonsterDie.Type m_Type;
    public float m_DeltaTime = 1.5f;
    /// <summary>
    /// Seconds since the last reset. The timer is shared, so one character entering restarts the
    /// interval for all.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// True during the one physics step in which staying characters are hurt.
    /// </summary>
    private bool m_StayHit;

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

        // Clamps the percent to 0..1 before it goes into m_FightInfo; for example, -0.2 becomes 0.
        if (m_HarmPercent < 0.0f)
        {
            m_HarmPercent = 0.0f;
        }
        if (m_HarmPercent > 1.0f)
        {
            m_HarmPercent = 1.0f;
        }

        m_FightInfo = new FightInfo();
        m_FightInfo.hurtBev = 2;
        m_FightInfo._percentDamage = m_HarmPercent;
        m_FightInfo.hurtLevel = FightInfo.HURT_LEVEL.BREAK_ALL;
        }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }


        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role == null)
        {
            return;
        }
        if (!StageTriggerMonsterDie.CheckType(role, m_Type, m_OrgType))
        {
            return;
        }

        HurtGameObject har = other.GetComponent<HurtGameObject>();
        if (har != null)
        {
            m_State = StateHarm;
            har.Hurt(m_FightInfo);
            // Restarting here makes the first stay hit come one full interval after entry.
            m_Time = 0;
            StageExParam.ExParam(OnHarm);
            if (m_DispearType == DispearType.Once)
            {
                Destroy(gameObject);
            }

        }
        else
        {
            Debug.LogWarning(DU.Warning("No hurt obj", gameObject));
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        // With m_DeltaTime at 1.5, stay hits are blocked until Update has summed at least 1.5
        // seconds of frame time and FixedUpdate has opened the window.
        if (!m_StayHit)
        {
            return;
        }

        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role == null)
        {
            return;
        }
        if (!StageTriggerMonsterDie.CheckType(role, m_Type, m_OrgType))
        {
            return;
        }

        HurtGameObject har = other.GetComponent<HurtGameObject>();
        if (har != null)
        {
            m_State = StateHarm;
            har.Hurt(m_FightInfo);
            StageExParam.ExParam(OnHarm);
            if (m_DispearType == DispearType.Once)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Debug.LogWarning(DU.Warning("No hurt obj", gameObject));
        }
    }

    void Update()
    {
        // The timer is zeroed in FixedUpdate, which leaves a one-physics-step window in which
        // staying characters are hurt.
        m_Time += GameTime.deltaTime;
    }

    void FixedUpdate()
    {
        m_StayHit = m_Time >= m_DeltaTime;
        if (m_StayHit)
        {
            m_Time = 0;
        }
    }

}
