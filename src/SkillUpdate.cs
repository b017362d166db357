/*
 * Two fighting skills built on CSkillBase, each run as a stage machine in Update that returns
 * false once its END stage is reached or base.Update fails. Configuration comes from a binary
 * serializer (Read/Write) or a list of text fields (TextRead), and Clone copies it through the
 * copy constructor before Init resets the per-cast state. SkillUpdateBYLQ lays out a ring pattern
 * of points around a fixed position, spawns one effect per point and switches those effects'
 * colliders on during timed hit windows. SkillUpdateBYXY plays an animation, drops one effect at
 * the target and routes that effect's collider hits to EffectCallBack, which applies damage and a
 * buff. Both switch a camera area feature on at the start and restore another feature at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ArrayList = System.Collections.Generic.List<object>;
using UnityUtility;
using NS_RoleBaseFun;
using System.Linq;

/// <summary>
/// 比翼情缘Q
/// </summary>
public class SkillUpdateBYLQ : CSkillBase
{
	/// <summary>
	/// Update moves through these stages by incrementing m_sUpdateStatus, so their numeric order is
	/// the stage order; NONE has no case in the switch.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_BEGIN_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
	private const short SKILL_STATUS_SHOOT_END = 5;
	private const short SKILL_STATUS_END = 6;

	private int m_iAnimation;
	private int m_iReadyEffectId;
	private int m_iEffectId;
	private float m_fEffBreakTime;
	private string m_strEffectPart;
	/// <summary>
	/// Number of pattern points used, and effects spawned, from m_lstPos; Update never generates
	/// more than 25 points.
	/// </summary>
	private int m_iCount;
	/// <summary>
	/// Centre of the point pattern, a fixed position read from configuration rather than the
	/// target's position.
	/// </summary>
	private Vector3 m_vecPos;
	/// <summary>
	/// The three lists below hold one entry per hit window, index i describing window i: start and
	/// end times in seconds after the effects spawn, and a positive hurt value that is negated into
	/// damage.
	/// </summary>
	private int m_iHitCount;
	private List<float> m_lstHitTime = new List<float>();
	private List<float> m_lstEndTime = new List<float>();
	private List<float> m_lstHurtValue = new List<float>();
	private int m_iAreaId;
	private int m_iFaetureId;
	private int m_iInitalId;

	/// <summary>
	/// Per-cast state filled during Update and cleared by Init: ids of the spawned effects, in
	/// point order, and the generated pattern points.
	/// </summary>
	private List<int> m_lisNowEffectId = new List<int>();
	private List<Vector3> m_lstPos = new List<Vector3>();
	/// <summary>
	/// Ring spacing: the inner ring lies at Radius and the outer ring at twice Radius from
	/// m_vecPos.
	/// </summary>
	private float Radius;
	/// <summary>
	/// Camera area found in BEGIN and kept so SHOOT_END can restore it.
	/// </summary>
	FightCameraArea fca;


    public SkillUpdateBYLQ()
	{
		m_sTargetType = TARGET_TYPE_ENEMY;
		m_sRangeType = RANGE_TYPE_RING;
		m_sStopAnimateState = ROLE_ACTION.STAND;
	}

	/// <summary>
	/// Copies configuration only; the per-cast lists start empty and Init clears them again. The
	/// loop reads m_iHitCount entries from each of the source's three lists.
	/// </summary>
	public SkillUpdateBYLQ(SkillUpdateBYLQ sulq) : base(sulq)
	{
		m_iAnimation = sulq.m_iAnimation;
		m_iReadyEffectId = sulq.m_iReadyEffectId;
		m_iEffectId = sulq.m_iEffectId;
		m_fEffBreakTime = sulq.m_fEffBreakTime;
		m_strEffectPart = sulq.m_strEffectPart;
		m_iCount = sulq.m_iCount;
		m_vecPos = sulq.m_vecPos;
		m_iHitCount = sulq.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(sulq.m_lstHitTime[i]);
			m_lstEndTime.Add(sulq.m_lstEndTime[i]);
			m_lstHurtValue.Add(sulq.m_lstHurtValue[i]);
		}
		m_iAreaId = sulq.m_iAreaId;
		m_iFaetureId = sulq.m_iFaetureId;
		m_iInitalId = sulq.m_iInitalId;
		 Radius= sulq.Radius;
	}

	/// <summary>
	/// Combines the base resources with those of m_iEffectId, the effect spawned at each point.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> lkr = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			lkr.AddRange(base.GetRes());
		}

		KeyValuePair<string, Type>[] rddRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (rddRes != null)
		{
			lkr.AddRange(rddRes);
		}

		return lkr.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateBYLQ clone = new SkillUpdateBYLQ(this);

		return clone;
	}

	/// <summary>
	/// Clearing here makes a reused instance rebuild its points and effect ids instead of appending
	/// to the previous cast's.
	/// </summary>
	public override void Init(Role pSourceRole, Role pTargetRole, Vector3 vecTargetPos)
	{
		base.Init(pSourceRole, pTargetRole, vecTargetPos);
		m_lisNowEffectId.Clear();
		m_lstPos.Clear();
	}


	/// <summary>
	/// Field order must match Read exactly, and TextRead uses the same order with the vector split
	/// into x, y, z; each hit window is written as an interleaved hit time, end time, hurt value
	/// triple.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iReadyEffectId);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_iCount);
		cs.Write(m_vecPos);
		cs.Write(m_iHitCount);
		for (int i = 0; i < m_iHitCount; i++)
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
		cs.Write(Radius);
	}

	/// <summary>
	/// The hit count read first decides how many triples follow, and the lists are cleared before
	/// refilling so old entries never remain.
	/// </summary>
	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_iReadyEffectId = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_iCount = cs.ReadInt32();
		m_vecPos = cs.ReadVector3();
		m_iHitCount = cs.ReadInt32();
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(cs.ReadFloat());
			m_lstEndTime.Add(cs.ReadFloat());
			m_lstHurtValue.Add(cs.ReadFloat());
		}
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
		Radius = cs.ReadFloat();
	}

	/// <summary>
	/// Consumes fields from infoList starting at index and leaves index just past the last one, so
	/// the next reader continues from there; Convert throws on malformed text. After the base
	/// fields this takes 14 fields plus 3 per hit window, e.g. 20 for two windows.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_iCount = Convert.ToInt32(infoList[index++]);
		float x = Convert.ToSingle(infoList[index++]);
		float y = Convert.ToSingle(infoList[index++]);
		float z = Convert.ToSingle(infoList[index++]);
		m_vecPos = new Vector3(x, y, z);

		m_iHitCount = Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		int count = 0;
		for (count = 0; count < m_iHitCount; count++)
		{
			m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
		}

		m_iAreaId = Convert.ToInt32(infoList[index++]);
		m_iFaetureId = Convert.ToInt32(infoList[index++]);
		m_iInitalId = Convert.ToInt32(infoList[index++]);
		Radius = Convert.ToSingle(infoList[index++]);
	}

	/// <summary>
	/// Stops the caster's collider module and the effects' colliders before base cleanup so no
	/// damage window stays active after the skill is removed.
	/// </summary>
	public override void Destory()
	{
		ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (mcp != null)
		{
			mcp.Stop();
		}
		// Effects the manager no longer returns are passed over by the null check.
		for (int j = 0; j < m_lisNowEffectId.Count; j++)
		{
			EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[j]);
			if (eb != null)
			{
				eb.ColliderProperty.Stop();
			}
		}
		base.Destory();
	}

	public override bool Update()
	{
		// When the base update ends the skill, no stage logic runs on this call.
		if (!base.Update())
		{
			return false;
		}

		ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

		switch (m_sUpdateStatus)
		{
			case SKILL_STATUS_BEGIN:
				// With m_iCount of at least 1, BEGIN spans two calls (one builds the points, one
				// advances), so the camera feature and facing are applied on each of them.
				fca = BroadcastManager.Instance.GetArea(m_iAreaId);
				if (fca != null)
				{
					fca.ApplyFeature(m_iFaetureId);
				}
				else
				{
					Debug.LogWarning("*****can't find  Camera  AreaId");
				}
				if (m_cTargetRole != null)
				{
					// Faces the target horizontally: the target's x and z with the caster's own y,
					// so the caster does not tilt.
					m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				}
				// The three blocks run in sequence within one call: from an empty list the centre
				// is added (1 point), then the 8-point ring (9), then the 16-point ring (25).
				// Example with m_iCount = 9: the first call still builds all 25 points, the next
				// call sees 25 >= 9 and advances, and only the first 9 points get effects.
				if (m_lstPos.Count < m_iCount)
				{
					if (m_lstPos.Count < 1)
					{
						m_lstPos.Add(m_vecPos);
					}
					if (m_lstPos.Count >= 1 && m_lstPos.Count < 9)
					{
						for (int i = 0; i < 8; i++)
						{
							// Inner ring: 8 points at Radius, 45 degrees apart, starting at angle
							// 0.
							m_lstPos.Add(RoleBaseFun.GetPosOnAngleRadius(m_vecPos, Radius, 45 * i));
						}
					}
					if (m_lstPos.Count >= 9 && m_lstPos.Count < 25)
					{
						for (int i = 0; i < 16; i++)
						{
							// Outer ring: 16 points at twice Radius, 22.5 degrees apart.
							m_lstPos.Add(RoleBaseFun.GetPosOnAngleRadius(m_vecPos, Radius * 2, 22.5f * i));
						}
					}
				}
				else
				{
					if (m_lstPos.Count >= m_iCount)
					{
						// With m_iCount of 0 the list stays empty and this branch advances on the
						// first call.
						m_sUpdateStatus++;
					}
				}

				break;
			case SKILL_STATUS_SHOOT_BEGIN:
				ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
				// The animation start is the reference time for the effect delay in the next
				// stage.
				m_fCreateTime = GameTime.time;
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_BEGIN_MIDDLE:
				// Effects spawn m_fEffBreakTime seconds after the animation starts, one per point
				// with no rotation.
				if (GameTime.time - m_fCreateTime >= m_fEffBreakTime)
				{
					for (int j = 0; j < m_iCount; j++)
					{
						m_lisNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_lstPos[j], Quaternion.identity));
					}
					// The clock restarts at spawn, so hit window times count from the effects'
					// creation, not from the animation start.
					m_fCreateTime = GameTime.time;
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				// Windows are checked in index order. When the caster has a collider module, the
				// first window whose [hit, end) range holds the elapsed time starts every effect's
				// collider and ends the loop for this call; windows already past their end stop
				// every collider. At exactly a window's end time neither branch runs.
				for (int i = 0; i < m_iHitCount; i++)
				{
					// The caster's collider module is only checked for presence; the colliders
					// started are the effects' own.
					ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
					float tTemp = GameTime.time - m_fCreateTime;
					if ((tTemp >= m_lstHitTime[i]) && (tTemp < m_lstEndTime[i]))
					{
						if (mcp != null)
						{
							FightInfo ffi = new FightInfo();
							ffi._role = m_cSourceRole;
							// Stored hurt values are positive and negated into damage, e.g. 120
							// becomes -120.
							ffi._damage = m_lstHurtValue[i] * -1;
							ffi._fightType = (FightInfo.FightType)m_sDamageType;
							ffi.hurtBev = 2;
							
							for (int j = 0; j < m_iCount; j++)
							{
								EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[j]);
								if (eb != null)
								{
									// The second argument to Start is 380 for windows 0 and 1 and
									// 386 for later windows.
									if (i > 1)
									{
										eb.ColliderProperty.Start(ffi, 386);

									}
									else
									{
										eb.ColliderProperty.Start(ffi, 380);
									}
								}
							}
							break;
						}
					}
					else if (tTemp > m_lstEndTime[i])
					{
						for (int j = 0; j < m_iCount; j++)
						{
							EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[j]);
							if (eb != null)
							{
								eb.ColliderProperty.Stop();
							}
						}
					}
				}
				// The stage ends 0.3 seconds after window 0's end time, e.g. an end time of 1.2
				// leaves at 1.5 seconds after spawn; reading index 0 needs at least one hit
				// window.
				if (GameTime.time - m_fCreateTime > m_lstEndTime[0]+0.3f)
				{
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_END:
				// Restores the camera with the m_iInitalId feature on the area found in BEGIN.
				if (fca != null)
				{
					fca.ApplyFeature(m_iInitalId);
				}
				else
				{
					Debug.LogWarning("** FightCameraArea  is  Null**");
				}
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_END:
				return false;
		}

		return true;
	}

   
}

/// <summary>
/// 比翼情缘X
/// </summary>
public class SkillUpdateBYXY : CSkillBase
{
    /// <summary>
    /// Stages run in numeric order through increments; BEGIN_END only advances, so each stage
    /// before SHOOT_MIDDLE takes exactly one call.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_BEGIN_MIDDLEL = 2;
    private const short SKILL_STATUS_BEGIN_END = 3;
    private const short SKILL_STATUS_SHOOT_BEGIN = 4;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 5;
    private const short SKILL_STATUS_SHOOT_END = 6;
    private const short SKILL_STATUS_END = 7;
    

    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private int m_iReadyEffectId;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private string m_strEffectPart;
    /// <summary>
    /// Camera shake settings: whether to shake, the shake vector and duration, then the delay after
    /// the animation start. Update clears m_bIsShakeCamera after shaking once, and Init does not
    /// set it back.
    /// </summary>
    private bool m_bIsShakeCamera;
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fBreakTime;
    private int m_iHitAnimation;
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;
    /// <summary>
    /// Per-cast state reset by Init: the single spawned effect, the window whose hurt value
    /// EffectCallBack uses, whether the effect was spawned, one flag per window for started
    /// colliders, and the shake timer.
    /// </summary>
    private int m_iNowEffectId;
    private int m_iNowHitIndex;
    private bool m_bIsEffect;
    private List<bool> m_lstIsHit=new List<bool>();
    private float m_fSCCreateTime;
    private FightCameraArea fca;


    public SkillUpdateBYXY()
    {
        m_sTargetType = TARGET_TYPE_ENEMY;
        m_sRangeType = RANGE_TYPE_RING;
        m_sStopAnimateState = ROLE_ACTION.STAND;
    }

    /// <summary>
    /// Copies configuration only; per-cast fields are left to Init, which must run before Update
    /// because Update indexes m_lstIsHit.
    /// </summary>
    public SkillUpdateBYXY(SkillUpdateBYXY suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
        m_iReadyEffectId = suec.m_iReadyEffectId;
        m_iEffectId = suec.m_iEffectId;
        m_fEffBreakTime = suec.m_fEffBreakTime;
        m_strEffectPart = suec.m_strEffectPart;
        m_bIsShakeCamera = suec.m_bIsShakeCamera;
        m_vecSCPosition = suec.m_vecSCPosition;
        m_fSCTime = suec.m_fSCTime;
        m_fBreakTime = suec.m_fBreakTime;
        m_iHitAnimation = suec.m_iHitAnimation;
        m_iHitCount = suec.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(suec.m_lstHitTime[i]);
            m_lstEndTime.Add(suec.m_lstEndTime[i]);
            m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
        }
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
    }

    /// <summary>
    /// Adds the resources of both the ready effect and the main effect to the base list.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lkr = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lkr.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] rddRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (rddRes != null)
        {
            lkr.AddRange(rddRes);
        }
        KeyValuePair<string, Type>[] rddRes1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (rddRes1 != null)
        {
            lkr.AddRange(rddRes1);
        }

        return lkr.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateBYXY clone = new SkillUpdateBYXY(this);

        return clone;
    }

    /// <summary>
    /// Sizes m_lstIsHit to m_iHitCount with every flag false, so each flag lines up with its index
    /// in the time lists.
    /// </summary>
    public override void Init(Role pSourceRole, Role pTargetRole, Vector3 vecTargetPos)
    {
        base.Init(pSourceRole, pTargetRole, vecTargetPos);

        m_iNowEffectId=0;
        m_bIsEffect=false;
        m_fSCCreateTime=0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
        
       
    }

    /// <summary>
    /// Same ordering contract as Read and TextRead; TextRead splits the shake vector into three
    /// fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes 17 fields plus 3 per hit window after the base fields, e.g. 23 for two windows;
    /// Convert.ToBoolean accepts only "True" or "False" in any case and throws otherwise.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        int count = 0;
        for (count = 0; count < m_iHitCount; count++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
        {
            mcp.Stop();
        }
        // Only the effect spawned in SHOOT_MIDDLE is tracked, so this stops its collider if the
        // manager still returns it.
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (eb != null)
        {
            eb.ColliderProperty.Stop();
        }
        base.Destory();
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
			// The camera feature is applied once here; SHOOT_END restores the same area.
			case SKILL_STATUS_BEGIN:
				fca = BroadcastManager.Instance.GetArea(m_iAreaId);
				if (fca!= null)
				{
					fca.ApplyFeature(m_iFaetureId);
				}
				else
				{
					Debug.LogWarning("*****can't find  Camera  AreaId");
				}
				m_sUpdateStatus++;
				break;
            case SKILL_STATUS_BEGIN_MIDDLEL:
				if (m_cTargetRole != null)
				{
					m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				}
				m_sUpdateStatus++;
                break;
 
            case SKILL_STATUS_BEGIN_END:
                m_sUpdateStatus++;
                break;
            // Faces the target again on the call that starts the animation.
            case SKILL_STATUS_SHOOT_BEGIN:
				if (m_cTargetRole != null)
				{
					m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				}
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                if (m_iReadyEffectId != 0)
                {
                    // The ready effect is placed at the caster with the caster's facing, and its
                    // id is not kept, so Destory does not touch it.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
                }
                // Both timers start with the animation: m_fCreateTime for the effect delay and hit
                // windows, m_fSCCreateTime for the shake delay.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;



            case SKILL_STATUS_SHOOT_MIDDLE:
                for (int i = 0; i < m_iHitCount; i++)
                {
                    // The spawn check sits inside the window loop, so it only runs when there is
                    // at least one hit window; m_bIsEffect limits it to one spawn. Without a
                    // target nothing spawns and the check repeats on later calls.
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect)
                    {
                        if (m_iEffectId != 0 && m_cTargetRole != null)
                        {
                            m_bIsEffect = true;
                            // Placed 0.1 units above the target's position, oriented like the
                            // caster.
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cTargetRole.GetPos()+new Vector3(0,0.1f,0), m_cSourceRole.GetTrans().rotation);
                            
                        }
                    }
                    ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float tTemp = GameTime.time - m_fCreateTime;
                    // Unlike BYLQ, window times count from the animation start, since
                    // m_fCreateTime is not reset at spawn. While inside a window the callback is
                    // set and the collider started again on every call, and the loop does not stop
                    // at a match, so m_iNowHitIndex ends as the highest open window.
                    if ((tTemp >= m_lstHitTime[i]) && (tTemp < m_lstEndTime[i]))
                    {
                        if (mcp != null)
                        {
                           EffectBase eb= SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                           if (eb != null)
                           {
                               eb.ColliderProperty.SetCallBack(EffectCallBack);
                               // No FightInfo is passed; EffectCallBack builds the damage from
                               // m_iNowHitIndex instead.
                               eb.ColliderProperty.Start(null,0);
                               m_lstIsHit[i]=true;
                               m_iNowHitIndex = i;
                           }
                        }
                    }
                    else if ((tTemp > m_lstEndTime[i]))
                    {
                        // The flag makes Stop run once per window after it ends, and only for
                        // windows that started the collider.
                        if (m_lstIsHit[i])
                        {
                            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (eb != null)
                            {
                                eb.ColliderProperty.Stop();
                               
                            }
                            m_lstIsHit[i]=false;
                        }
                    }
                }
                // Shakes the player's camera once, m_fBreakTime seconds after the animation start,
                // when enabled.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }

                // The stage ends when the cast animation stops playing, independent of the hit
                // window times.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
				if (fca != null)
				{
					fca.ApplyFeature(m_iInitalId);
				}
				else
				{
					Debug.LogWarning("** FightCameraArea  is  Null**");
				}


				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_END:
				return false;
        }

        return true;
    }
    /// <summary>
    /// Collider hit callback. Only roles of a different role type than the caster are hurt. Every
    /// hit uses the hurt value of the most recently opened window and also adds a buff.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        // arg1 is expected to be the Collider that was hit; the role is looked up from its
        // GameObject.
        Collider coll = arg1 as Collider;
        Role entity = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(coll.gameObject);
        // Also filters out the caster itself, since it shares its own role type.
        if (entity != null && entity._roleType != m_cSourceRole._roleType)
        {
            ModFight mf = (ModFight)entity.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo ffi = new FightInfo();
            ffi._role = m_cSourceRole;
            // Negated hurt value of the window that last started the collider, e.g. 80 gives -80.
            ffi._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
            ffi._fightType = (FightInfo.FightType)m_sDamageType;
			// hurtBev comes from SkillHitID here, while BYLQ passes a fixed 2.
			ffi.hurtBev = SkillHitID;
            mf.Hurt(ffi, (ACTION_INDEX)385);

            ModBuffProperty bp = (ModBuffProperty)entity.GetModule(MODULE_TYPE.MT_BUFF);
            if (bp != null)
            {
                bp.AddBuff(256);
            }
        }

        return;
    }
    
   
  
}
