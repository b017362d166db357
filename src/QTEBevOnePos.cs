/*
 * Places one of the two QTE transforms at a configured position and rotation, either at once or by
 * iTween over the behaviour's duration. TextRead reads a side flag, a relative type and two
 * vectors, and Init picks the moving and relative transforms. The first Update resolves the target
 * through QTEBase.GetPosByType and GetEluByType and starts the move. Quit runs once the
 * transform's position equals the target, and it only clears the references.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 单个位置的QTE行为
/// </summary>
public class QTEBevOnePos : QTEBev
{
    #region Expose

    /// <summary>
    /// TRUE moves the source transform relative to the target; otherwise the target moves relative
    /// to the source.
    /// </summary>
    public bool m_bIsSource { get; private set; }

    /// <summary>
    /// Value 1 requires a relative transform, which is checked both in Init and on each Update.
    /// </summary>
    public int m_iRelativeType { get; private set; }

    public Vector3 m_vecPos { get; private set; }

    public Vector3 m_vecElu { get; private set; }

    #endregion

    #region Construct

    public QTEBevOnePos()
        : base()
    {
        isMultiBev = true;
    }
    public QTEBevOnePos(QTEBevOnePos clone)
        : base(clone)
    {
        m_bIsSource = clone.m_bIsSource;
        m_iRelativeType = clone.m_iRelativeType;
        m_vecPos = clone.m_vecPos;
        m_vecElu = clone.m_vecElu;
        isMultiBev = true;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevOnePos(this);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
        m_iRelativeType = int.Parse(infoList[index++]);

        float x_Pos = float.Parse(infoList[index++]);
        float y_Pos = float.Parse(infoList[index++]);
        float z_Pos = float.Parse(infoList[index++]);

        m_vecPos = new Vector3(x_Pos, y_Pos, z_Pos);

        x_Pos = float.Parse(infoList[index++]);
        y_Pos = float.Parse(infoList[index++]);
        z_Pos = float.Parse(infoList[index++]);

        m_vecElu = new Vector3(x_Pos, y_Pos, z_Pos);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        if (m_bIsSource)
        {
            moveTrans = qte.GetSourceTrans();
            relativeTrans = qte.GetTargetTrans();
        }
        else
        {
            moveTrans = qte.GetTargetTrans();
            relativeTrans = qte.GetSourceTrans();
        }

        if (moveTrans == null)
            return false;

        if (m_iRelativeType == 1 && relativeTrans == null)
            return false;

        return true;
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (moveTrans == null)
            return false;


        // Unity's null check also catches a destroyed transform, so this branch quits if the
        // relative object goes away after Init.
        if (m_iRelativeType == 1 && relativeTrans == null)
        {
            Quit();
            return false;
        }

        if (!isStarted)
        {
            targetPos = QTEBase.GetPosByType(m_iRelativeType, m_vecPos, moveTrans, relativeTrans);
            targetEuler = QTEBase.GetEluByType(m_iRelativeType, m_vecElu, moveTrans, relativeTrans);
            // A duration of zero or less sets position and rotation at once. For example, 0.5
            // tweens both together over half a second.
            if (m_fAbidanceTime <= 0f)
            {
                moveTrans.position = targetPos;
                moveTrans.eulerAngles = targetEuler;
            }
            else
            {
                iTween.MoveTo(moveTrans.gameObject, targetPos, m_fAbidanceTime);
                iTween.RotateTo(moveTrans.gameObject, targetEuler, m_fAbidanceTime);
            }
            isStarted = true;
        }

        
        // Unity's Vector3 equality allows tiny differences. The instant case therefore quits on
        // the same frame, and the tween case quits when iTween reaches the target. true is still
        // returned on that frame.
        if (moveTrans.position == targetPos)
            Quit();

        return true;
    }

    public override void Quit()
    {
        base.Quit();
        moveTrans = null;
        relativeTrans = null;
    }
    #endregion

    #region Private

    /// <summary>
    /// Cleared in Quit, after which Update returns false on its null check.
    /// </summary>
    private Transform moveTrans;

    private Transform relativeTrans;

    private Vector3 targetPos = Vector3.zero;

    private Vector3 targetEuler = Vector3.zero;
    #endregion

    #region Function

    private Vector3 GetDownRayCastPoint(Vector3 sourcePoint, float distance)
    {
        RaycastHit hit;

        if (Physics.Raycast(sourcePoint, -Vector3.up, out hit, distance))
        {
            return hit.point;
        }
        
        return Vector3.zero;
    }
    #endregion
}
