/*
 * Plays a configured animation on the caster and waits until it stops. It can then bind an extra
 * effect to a named bone, and it applies value entry 0 through CalculationValue to the source,
 * target and target position. Update moves a status counter from BEGIN through END and returns
 * false at END. The settings are one scope/value pair plus the animation, bone name and effect id,
 * read from Read or TextRead.
 */
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

public class SkillUpdateHealing : CSkillBase
{
	/// <summary>
	/// Number of scope/value pairs that are serialized and parsed.
	/// </summary>
	private const short SKILL_VALUE_COUNT = 1;

	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;

    private int m_iAnimation = 0;
    /// <summary>
    /// Bone name given to GetMeshObjByBone when the effect is bound.
    /// </summary>
    private string m_strBoomEffectPart;
    private int m_iBoomEffect = 0;

	public SkillUpdateHealing()
	{
		m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_WIN;
    }

    public SkillUpdateHealing(SkillUpdateHealing suh):base(suh)
    {
        m_iAnimation = suh.m_iAnimation;
        m_strBoomEffectPart = suh.m_strBoomEffectPart;
        m_iBoomEffect = suh.m_iBoomEffect;
    }

    override public KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> listRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            listRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] res_list = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (res_list != null)
        {
            listRes.AddRange(res_list);
        }
        return listRes.ToArray();
    }

    override public CSkillBase Clone()
    {
        SkillUpdateHealing newSkill = new SkillUpdateHealing(this);

        return newSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

	/// <summary>
	/// Each pair is written as a scope float and then its value lists turned into a string; Read
	/// and TextRead expect the same order.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		
		for(int i = 0; i < SKILL_VALUE_COUNT; ++i)
		{
			cs.Write(m_lstValueScope[i]);
			string str = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
			cs.Write(str);
		}

        cs.Write(m_iAnimation);
        cs.Write(m_strBoomEffectPart);
        cs.Write(m_iBoomEffect);
    }

	public override void Read(CSerializer cs)
	{
        base.Read(cs);
		// Cleared first so that reading again does not append to the previous values.
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		
		for(int i = 0; i < SKILL_VALUE_COUNT; ++i)
		{
			m_lstValueScope.Add(cs.ReadFloat());
			string str = cs.ReadStr();
			List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
			// An empty parse result is not added, so m_lstValue can hold fewer entries than
			// m_lstValueScope.
			if (temp.Count > 0)
			{
				m_lstValue.Add(temp);
			}
		}

        m_iAnimation = cs.ReadInt32();
        m_strBoomEffectPart = cs.ReadStr();
        m_iBoomEffect = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes two entries per pair plus three more, five in all.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
		base.TextRead(infoList, ref index);
        
		m_lstValue.Clear();
		m_lstValueScope.Clear ();
		
		for(int i = 0; i < SKILL_VALUE_COUNT; ++i)
		{
			m_lstValueScope.Add(System.Convert.ToSingle (infoList[index++]));
			string str = infoList[index++];
			List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
			if (temp.Count > 0)
			{
				m_lstValue.Add(temp);
			}
		}

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_strBoomEffectPart = infoList[index++];
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
    }
    
    override public bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        // Fetched and cast on every frame; assumes the caster has a motion module.
        ModAnimation animation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
			case SKILL_STATUS_BEGIN:
				// BEGIN only advances, so the animation starts on the next frame.
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_SHOOT_BEGIN:
                animation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                m_sUpdateStatus++;
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				//还在播放动作
				if (animation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
				{
					// Advances on the first frame where the animation is no longer playing.
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_END:
                //播放附加特效
                CEffectData cdata = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iBoomEffect);
                // An id of 0 means no extra effect. A nonzero id must have Type 2 in the effect
                // table to be bound; otherwise an error is logged and the value is still applied.
                if (m_iBoomEffect != 0)
                {
                    if (cdata != null && cdata.Type == 2)
                    {
                        GameObject parentBone = this.GetMeshObjByBone(m_cSourceRole, m_strBoomEffectPart).gameObject;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iBoomEffect, parentBone);
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }

                // Applied once, whatever the outcome of the effect step.
                CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_END:
				return false;
			default:
				break;
		}

        return true;
    }

    /// <summary>
    /// Adds no cleanup beyond the base class.
    /// </summary>
    override public void Destory()
    {
        base.Destory();
    }

}
