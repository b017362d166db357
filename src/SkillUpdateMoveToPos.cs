/*
 * Moves the source role to a configured point, holds it there for a set time, then ends. Update
 * walks m_sUpdateStatus one step at a time. A looping animation starts, and the role steps forward
 * toward m_vecPos each frame until it is within 2.5 units. It then faces the target role and is
 * pinned to m_vecPos until m_fCTime seconds pass. Write, Read and TextRead keep the same field
 * order, and Destory stops the collider module before the base teardown.
 */
using XmlConfig;
public class SkillUpdateMoveToPos : CSkillBase
{
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    /// <summary>
    /// Update advances with ++, so these values must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_END = 5;

    int m_iEffectId;       //特效ID
    /// <summary>
    /// Destination in world space, read by TextRead as three separate entries.
    /// </summary>
    UnityEngine.Vector3 m_vecPos;
    int m_iBuffId;         //buffID
    float m_fSpeed;        //速度
    float m_fCTime;        //持续时间


    public SkillUpdateMoveToPos()
    {
        m_sTargetType = (short)SkillTargetType.ALLY;
        m_sRangeType = (short)SkillRangeType.LINE;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_END;
    }

    /// <summary>
    /// Copies the configured values so that Clone yields an equally configured skill.
    /// </summary>
    public SkillUpdateMoveToPos(SkillUpdateMoveToPos sumtp)
        : base(sumtp)
    {
        m_iEffectId = sumtp.m_iEffectId;
        m_vecPos = sumtp.m_vecPos;
        m_iBuffId = sumtp.m_iBuffId;
        m_fSpeed = sumtp.m_fSpeed;
        m_fCTime = sumtp.m_fCTime;
    }

    public override CSkillBase Clone()
    {
        SkillUpdateMoveToPos skill = new SkillUpdateMoveToPos(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Order must match Read and TextRead after the base fields.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iEffectId);
        cs.Write(m_vecPos);//Vector3
        cs.Write(m_iBuffId);
        cs.Write(m_fSpeed);
        cs.Write(m_fCTime);
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iEffectId = cs.ReadInt32();

        m_vecPos = cs.ReadVector3();

        m_iBuffId = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_fCTime = cs.ReadFloat();
    }
    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        // The position takes three consecutive entries x, y and z, so the later fields sit three
        // places further on.
        float a, b, c;
        a = System.Convert.ToSingle(infoList[index++]);
        b = System.Convert.ToSingle(infoList[index++]);
        c = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new UnityEngine.Vector3(a, b, c);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_fCTime = System.Convert.ToSingle(infoList[index++]);
    }
    public override void Destory()
    {
        // Stops the source role's collider module, if it has one, before the base class tears
        // down.
        ModColliderProperty property = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (property != null)
        {
            property.Stop();
        }
        base.Destory();
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation anim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN://动作起始点
                {
                    // Looping, because the approach can take any number of frames.
                    anim.PlayAnimation(ACTION_INDEX.AN_SKILL_ICE_CIRCLE, UnityEngine.WrapMode.Loop);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN://动作开始
                {
                    // Distance is measured in 3D, so a height difference also counts toward the
                    // 2.5 unit threshold.
                    float distance = UnityEngine.Vector3.Distance(m_cSourceRole.GetPos(), m_vecPos);
                    if (distance > 2.5f)
                    {
                        // Moves along the current local forward by m_fSpeed times the frame time,
                        // e.g. speed 10 with 0.02 second frames moves 0.2 units, then turns to
                        // face m_vecPos for the next frame's step.
                        m_cSourceRole.GetTrans().Translate(UnityEngine.Vector3.forward * m_fSpeed * UnityEngine.Time.deltaTime);
                        m_cSourceRole.GetTrans().LookAt(m_vecPos);
                    }
                    if (distance <= 2.5f)
                    {
                        // Arrival restarts the timer for the hold and turns the role toward the
                        // target role on the horizontal plane only.
                        m_sUpdateStatus++;
                        m_fCreateTime = GameTime.time;
                        m_cSourceRole.GetTrans().LookAt(new UnityEngine.Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE://发射技能瞬间
                {
                    // Until m_fCTime seconds pass, the role is snapped onto m_vecPos each frame,
                    // which also closes the gap of up to 2.5 units left by the approach.
                    if (GameTime.time - m_fCreateTime > m_fCTime)
                    {
                        m_sUpdateStatus++;
                    }
                    else
                    {
                        m_cSourceRole.GetTrans().position = m_vecPos;
                    }
                }
                break;
            // Passes through one update before END returns false.
            case SKILL_STATUS_SHOOT_END://动作结束
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }
}
