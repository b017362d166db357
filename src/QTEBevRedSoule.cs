/*
 * Calls SoulEffect.Create with type SOULE and m_iSouleAmount at the target role's chest bone, or
 * at the role's own transform when that bone is missing. Init resolves the position transform, and
 * Update creates the effect once and returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBevRedSoule : QTEBev
{
    #region Expose

    public int m_iSouleAmount { get; private set; }

    #endregion

    #region Construct

    public QTEBevRedSoule()
        : base()
    {
        isMultiBev = true;
    }
    public QTEBevRedSoule(QTEBevRedSoule clone)
        : base(clone)
    {
        isMultiBev = true;
        m_iSouleAmount = clone.m_iSouleAmount;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevRedSoule(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        Role target = m_cQTE.GetTargetRole();

        if (target == null)
            return false;

        posTrans = target.RoleChildObj.GetTransformByType(RoleChildType.RCT_BONE_CHEST);

        // The fallback means only a missing target role fails Init.
        if (posTrans == null)
            posTrans = target.GetTrans();

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iSouleAmount = int.Parse(infoList[index++]);
    }

    public override bool Update()
    {
        if (posTrans == null)
            return false;

        // The position is read at the moment of creation, not at Init. Update returns false
        // straight after one creation without calling Quit itself.
        SoulEffect.Create(SoulEffect.GET_VALUE_TYPE.SOULE, posTrans.position, m_iSouleAmount);

        return false;
    }
	
	public override void Quit()
    {
        base.Quit();

        posTrans = null;
    }
    #endregion

    #region Private

    private Transform posTrans;

    #endregion
}
