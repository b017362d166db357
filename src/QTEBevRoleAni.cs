/*
 * Plays one animation on the source role and one on the target role at the same time, each once.
 * The behaviour ends when the source animation stops playing. Init fetches both roles' motion
 * modules. Update starts both animations on its first pass and then watches only the source.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBevRoleAni : QTEBev
{
    #region Expose

    public int sourceAni { get; private set; }

    public int targetAni { get; private set; }

    #endregion

    #region Construct

    public QTEBevRoleAni()
        : base()
    {

    }
    public QTEBevRoleAni(QTEBevRoleAni clone)
        : base(clone)
    {
        sourceAni = clone.sourceAni;
        targetAni = clone.targetAni;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevRoleAni(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        Role sRole = m_cQTE.GetSourceRole();
        Role tRole = m_cQTE.GetTargetRole();

        if (sRole == null || tRole == null)
            return false;

        sourceRoleAni = m_cQTE.GetSourceRole().GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation; ;
        targetRoleAni = m_cQTE.GetTargetRole().GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation; ;

        // Reset on each Init so that the next Update starts both animations.
        isStart = false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        sourceAni = int.Parse(infoList[index++]);
        targetAni = int.Parse(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
                return false;


        if (!isStart)
        {
            // Both are started together, with speed 1 and WrapMode.Once.
            sourceRoleAni.PlayAnimation((ACTION_INDEX)sourceAni, 1f, WrapMode.Once, false, true);
            targetRoleAni.PlayAnimation((ACTION_INDEX)targetAni, 1f, WrapMode.Once, false, true);
            isStart = true;
        }

        // Only the source animation decides the end; the target's animation is neither waited on
        // nor stopped.
        if (!sourceRoleAni.IsPlaying((ACTION_INDEX)sourceAni))
        {
            Quit();
            return false;
        }
        return true;
    }

    public override void Quit()
    {
        base.Quit();

        sourceRoleAni = null;
        targetRoleAni = null;
    }
    #endregion

    #region Private

    private ModAnimation sourceRoleAni;
    private ModAnimation targetRoleAni;

    private bool isStart;

    #endregion
}
