/*
 * Walks one of the two QTE roles to a configured position and turns it to a configured rotation.
 * TextRead fills the settings from consecutive entries of a string list. Init picks the moving
 * role and the transform it is placed relative to, then builds a MoveTargetSmooth walker on that
 * role's controller. On its first pass, Update resolves the target through QTEBase.GetPosByType
 * and GetEluByType and starts an iTween rotation, then steps the walker every frame. When the
 * walker reports it is done, the rotation is set directly and Quit stops both the walker and the
 * tween.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QTEBevMoveRole : QTEBev
{
    #region Expose

    /// <summary>
    /// TRUE-prefixed text makes the source role move relative to the target; anything else makes
    /// the target move relative to the source.
    /// </summary>
    public bool isSource { get; private set; }

    public float moveSpeed { get; private set; }

    public float rotateTime { get; private set; }

    /// <summary>
    /// Passed as the type to QTEBase.GetPosByType and GetEluByType. Value 1 needs the relative
    /// transform, so Init fails when that transform is missing.
    /// </summary>
    public int posType { get; private set; }

    public Vector3 targetPos { get; private set; }

    public Vector3 targetElur { get; private set; }

    #endregion

    #region Construct

    public QTEBevMoveRole()
        : base()
    {
        isMultiBev = false;
    }
    public QTEBevMoveRole(QTEBevMoveRole clone)
        : base(clone)
    {
        isMultiBev = false;
        isSource = clone.isSource;
        moveSpeed = clone.moveSpeed;
        rotateTime = clone.rotateTime;
        posType = clone.posType;
        targetPos = clone.targetPos;
        targetElur = clone.targetElur;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevMoveRole(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        if (isSource)
        {
            theMoveRole = qte.GetSourceRole();
            relativeTrans = qte.GetTargetTrans();
        }
        else
        {
            theMoveRole = qte.GetTargetRole();
            relativeTrans = qte.GetSourceTrans();
        }

        if (theMoveRole == null)
            return false;

        if (posType == 1 && relativeTrans == null)
            return false;

        // The walker is given the walk action and moveSpeed, and gravity is switched on before the
        // first Update.
        move = new MoveTargetSmooth(theMoveRole, theMoveRole.roleGameObject.RoleController);

        move.Reset(ACTION_INDEX.AN_WALK, moveSpeed);
        move.SwitchGravity(true);
        

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // Entries are read in a fixed order: flag, speed, rotate time, position type, three
        // position floats, then three rotation floats. index is left after the last entry read, so
        // the next reader continues from there.
        isSource = infoList[index++].StartsWith("TRUE") ? true : false;
        moveSpeed = float.Parse(infoList[index++]);
        rotateTime = float.Parse(infoList[index++]);
        posType = int.Parse(infoList[index++]);

        float x_Pos = float.Parse(infoList[index++]);
        float y_Pos = float.Parse(infoList[index++]);
        float z_Pos = float.Parse(infoList[index++]);

        targetPos = new Vector3(x_Pos, y_Pos, z_Pos);

        x_Pos = float.Parse(infoList[index++]);
        y_Pos = float.Parse(infoList[index++]);
        z_Pos = float.Parse(infoList[index++]);

        targetElur = new Vector3(x_Pos, y_Pos, z_Pos);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (theMoveRole == null)
            return false;

        // The target is resolved only once, from the transforms as they are on the first frame, so
        // later movement of the relative role does not change it.
        if (!isStarted)
        {
            Vector3 movepos = QTEBase.GetPosByType(posType, targetPos, theMoveRole.GetTrans(), relativeTrans);

            move.SetTargetPos(movepos);

            elur = QTEBase.GetEluByType(posType, targetElur, theMoveRole.GetTrans(), relativeTrans);

            // The body is tweened to the target rotation over rotateTime while the walker moves
            // the role.
            iTween.RotateTo(theMoveRole.roleGameObject.RoleBody, elur, rotateTime);

            isStarted = true;
        }
       
        // The behaviour ends on the frame move.Update reports false: Quit runs first, then false
        // is returned.
        if (!move.Update())
        {
            //可能存在没有平滑旋转到位吧
            theMoveRole.GetTrans().eulerAngles = elur;

            Quit();
            return false;
        }

        return true;
    }

    public override void Quit()
    {     
        base.Quit();
        move.Stop();
        // The tween is stopped only if the body still exists. theMoveRole is cleared last because
        // the two calls above read it.
        if (theMoveRole.roleGameObject.RoleBody != null)
            iTween.Stop(theMoveRole.roleGameObject.RoleBody,false);
        theMoveRole = null;
    }
    #endregion

    #region Private

    private MoveTargetSmooth move;

    private Role theMoveRole;

    private Transform relativeTrans;

    private Vector3 elur;

    #endregion
}
