/*
 * A skill that, on its second stage, finds a scene GameObject by name and activates a configured
 * list of its children by name. Otherwise it only steps through its stages and ends. The child
 * names live in m_lstStrName with m_iCount entries, loaded by Read or TextRead and saved by Write
 * in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SkillJH : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;    
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    /// <summary>
    /// Name passed to GameObject.Find; m_lstStrName holds the child names looked up under it.
    /// </summary>
    private string m_strFaName;

    private int m_iCount = 0;

    private List<string> m_lstStrName = new List<string>();

    public SkillJH()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// The names are copied one at a time, so the clone has its own list. The source must hold at
    /// least m_iCount names.
    /// </summary>
    public SkillJH(SkillJH sujh) : base(sujh)
    {
        m_strFaName = sujh.m_strFaName;

        m_iCount = sujh.m_iCount;

        m_lstStrName.Clear();

        for (int i = 0; i < m_iCount; ++i )
        {
            m_lstStrName.Add(sujh.m_lstStrName[i]);
        }
    }

    public override CSkillBase Clone()
    {
        SkillJH sueTemp = new SkillJH(this);


        return sueTemp;
    }

    //技能初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {

        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Writes the parent name, the count, then each child name. A count of 2 gives name, 2, first
    /// child, second child.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_strFaName);

        cs.Write(m_iCount);

        for(int i = 0; i < m_iCount;++i)
        {
            cs.Write(m_lstStrName[i]);
        }
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_strFaName = cs.ReadStr();

        m_iCount = cs.ReadInt32();


        m_lstStrName.Clear();

        for (int i = 0; i < m_iCount; ++i)
        {
            m_lstStrName.Add(cs.ReadStr());
        }
    }

    /// <summary>
    /// Consumes 2 + m_iCount entries after the base ones and advances index past them.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_strFaName = infoList[index++];

        m_iCount = System.Convert.ToInt32(infoList[index++]);

        m_lstStrName.Clear();

        for(int i = 0; i < m_iCount; ++i)
        {
            m_lstStrName.Add(infoList[index++]);
        }
    }

    public override bool Update()
    {
        if( !base.Update() )
        {
            return false;
        }

        switch( m_sUpdateStatus )
        {
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus ++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // GameObject.Find returns null when no active object has that name. In that
                    // case no child is activated, but the stage still advances, so there is no
                    // retry.
                    GameObject fa = GameObject.Find(m_strFaName);

                    for(int i = 0; i < m_iCount; ++i)
                    {
                        if( fa != null )
                        {
                            // The child name is resolved relative to the parent's transform.
                            fa.transform.FindChild(m_lstStrName[i]).active = true;
                        }
                    }
                    m_sUpdateStatus ++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_sUpdateStatus ++;
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus ++;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    // Returning false reports that the skill has finished.
                    return false;
                }
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
