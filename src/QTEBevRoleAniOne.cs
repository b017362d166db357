/*
 * Plays a single animation on the source or target role and decides when it ends: a looping clip
 * runs for m_fAbidanceTime, and a one-shot clip runs for its own length. Init looks up that
 * length. Update starts the clip once and adds the frame time. Quit applies m_iOverType: 1
 * switches to a looping idle, 2 stops the animation, and other values leave the animation alone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QTEBevRoleAniOne : QTEBev
{
    #region Exposes

    public bool m_bIsSource { get; private set; }

    public bool m_bIsLoop { get; private set; }

    public int m_iOverType { get; private set; }

    public int aniIndex { get; private set; }
    #endregion
    #region Construct

    public QTEBevRoleAniOne()
        : base()
    {

    }
    public QTEBevRoleAniOne(QTEBevRoleAniOne clone)
        : base(clone)
    {
        m_bIsSource = clone.m_bIsSource;
        m_bIsLoop = clone.m_bIsLoop;
        aniIndex = clone.aniIndex;
        m_iOverType = clone.m_iOverType;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevRoleAniOne(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        Role role = m_bIsSource ? m_cQTE.GetSourceRole() : m_cQTE.GetTargetRole();
       
        if (role == null)
            return false;

        //防止意外发生,这个为-1时等同于永久播放
        aniTime = -1f;

        roleAni = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        if (!m_bIsLoop)
        {
            // The length is looked up by the clip's name. An empty name keeps aniTime at -1.
            string aniName = roleAni.GetAniNameByIdx((ACTION_INDEX)aniIndex);

            if (!string.IsNullOrEmpty(aniName))
                aniTime = roleAni.GetAnimationLength(aniName);
        }

        isStart = false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
        m_bIsLoop = infoList[index++].StartsWith("TRUE") ? true : false;
        m_iOverType = int.Parse(infoList[index++]);
        aniIndex = int.Parse(infoList[index++]);
    }


    public override bool Update()
    {
        if (roleAni == null)
            return false;

         if (!isStart)
        {
            if (m_bIsLoop)
                roleAni.PlayAnimation((ACTION_INDEX)aniIndex, WrapMode.Loop);
            else
                roleAni.PlayAnimation((ACTION_INDEX)aniIndex, WrapMode.Once);
            isStart = true;
        }

        timeCount += GameTime.deltaTime;

        // One-shot case: for example, a 1.2 s clip at 0.02 s per frame ends around the 60th
        // Update, when timeCount reaches 1.2.
        if (!m_bIsLoop)
        {
            if (aniTime >= 0f && timeCount >= aniTime)
            {
                Quit();
                return false;
            }
        }
        else if (m_fAbidanceTime >= 0f && timeCount > m_fAbidanceTime)
        {
            // The looping case compares with > rather than >=, and a negative duration never ends
            // it here.
            Quit();
            return false;
        }
     
     
        return true;
    }

    public override void Quit()
    {
        base.Quit();

        // The finishing animation applies only if the clip was started and the module is still
        // set.
        if (isStart && roleAni != null)
        {
            if (m_iOverType == 1)
            {
                roleAni.PlayAnimation(ACTION_INDEX.AN_IDLE, WrapMode.Loop);
            }
            else if (m_iOverType == 2)
            {
                roleAni.StopAnimation();
            }
        }
        roleAni = null;
    }
    #endregion

    #region Private

    /// <summary>
    /// 指定动作,可以是敌人或者玩家的动作
    /// </summary>
    private ModAnimation roleAni;

    /// <summary>
    /// 是否已经开始动作
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Length of the one-shot clip in seconds, or -1 for no time limit.
    /// </summary>
    private float aniTime;

    #endregion
}
