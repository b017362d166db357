/*
 * Plays one animation on a role, found by role type and type id, after a delay, and decides when
 * that action counts as finished. Role type and type id come from the constructor and are not
 * serialized. The start delay, animation index, face animation name and wrap setting are
 * serialized, in that order. Update waits out the delay and plays the animation once. It then ends
 * at once unless the wrap setting asks it to wait for the clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class MoviePlayerAnimateData : MovieDataBase
{
    //碌蒙禄煤碌脛露炉脳梅.
    float m_fStartTime;
    short m_sAnimate;
    string m_strFaceAnimation;
    int m_iWrapMod;
    //隆路目驴搁矛露炉.
    int m_sRoleType;
    int m_sTypeId;
    float m_fCreateTime;
    bool m_bDone;

    /************************************************************************/
    /*                   鹿鹿陆篓潞炉脢媒                                   */
    /************************************************************************/
    public MoviePlayerAnimateData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_fStartTime);
        cs.Write(m_sAnimate);
        cs.Write(m_strFaceAnimation);
        cs.Write(m_iWrapMod);
    }

    /// <summary>
    /// 麓脫 str protobuf
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_fStartTime = cs.ReadFloat();
        m_sAnimate = cs.ReadInt16();
        m_strFaceAnimation = cs.ReadStr();
        m_iWrapMod = cs.ReadInt32();
    }

    /// <summary>
    /// 麓脫 txt 露脕脠隆
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_fStartTime = System.Convert.ToSingle(infoList[index++]);
        m_sAnimate = System.Convert.ToInt16(infoList[index++]);
        m_strFaceAnimation = infoList[index++];
        m_iWrapMod = System.Convert.ToInt32(infoList[index++]);
    }

	public override void Clear ()
	{
		base.Clear ();
		m_bDone = false;
	}
    /// <summary>
    /// 赂眉鲁隆脨脗.
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            m_fCreateTime = GameTime.time;
        }
        // With a delay of 0.5 and a first call at 20.0, nothing plays until game time reaches
        // 20.5. Until then the action reports that it is still running.
        if (GameTime.time - m_fCreateTime < m_fStartTime)
        {
            return true;
        }
        if (!m_bDone)
        {
            Role r = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            if (r != null)
            {

                ModAnimation animation = (ModAnimation)r.GetModule(MODULE_TYPE.MT_MOTION);
                // The wrap setting maps 2 to ClampForever, 3 to Loop and any other value to Once.
                WrapMode mod = WrapMode.Once;
                if (m_iWrapMod == 2)
                {
                    mod = WrapMode.ClampForever;
                }
                if (m_iWrapMod == 3)
                {
                    mod = WrapMode.Loop;
                }
                animation.PlayAnimation((ACTION_INDEX)m_sAnimate, 1f, mod, false);
            }
            // Marked done even when no role is found, so the animation is tried only once.
            m_bDone = true;
        }
        // Only setting 1 keeps the action running, and only for as long as the role still plays
        // that animation. Settings 2, 3 and any other value finish right after the animation
        // starts, as does setting 1 when the role is missing.
        switch (m_iWrapMod)
        {
            case 1:
                Role r = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
                if (r != null)
                {
                    // 碌脠麓媒露炉禄颅脥锚.
                    ModAnimation animation = (ModAnimation)r.GetModule(MODULE_TYPE.MT_MOTION);
                    if(animation.IsPlaying((ACTION_INDEX)m_sAnimate))
                    {
                        return true;
                    }
                    return false;
                }
                break;
            case 2:
                return false;
            case 3:
                return false;
        }
        return false;
    }
}
