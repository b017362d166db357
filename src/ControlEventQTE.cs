/*
 * Carries a QTE command in one of four forms. It holds either an existing QTEBase, or an id paired
 * with a target Role, with a target GameObject, or with nothing. Each constructor fills only its
 * own fields, so unset references read null.
 */
using System;
using UnityEngine;

public class ControlEventQTE : ControlEventBase {
    private QTEBase qte;
    private GameObject targetGameObject;
    private Role targetRole;
    /// <summary>
    /// -1 means no id was given; only the QTEBase constructor leaves it at that value.
    /// </summary>
    private int id = -1;

    public ControlEventQTE(Boolean Forced, QTEBase theQte)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.QTE;
        m_bForced = Forced;
        qte = theQte;
    }
    public ControlEventQTE(Boolean Forced, Role target, int qteID)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.QTE;
        m_bForced = Forced;
        targetRole = target;
        id = qteID;
    }
    public ControlEventQTE(Boolean Forced, GameObject go, int qteID)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.QTE;
        m_bForced = Forced;
        targetGameObject = go;
        id = qteID;
    }
    public ControlEventQTE(Boolean Forced, int qteID = -1)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.QTE;
        m_bForced = Forced;
        id = qteID;
    }

    public QTEBase QTE {
        get {
            return qte;
        }
    }
    public int ID
    {
        get
        {
            return id;
        }
    }
    public GameObject TargetGameObject
    {
        get
        {
            return targetGameObject;
        }
    }
    public Role TargetRole
    {
        get
        {
            return targetRole;
        }
    }
}
