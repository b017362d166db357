/*
 * Runs a staged QTE for one role. Init(role) stores the role and calls the parameterless Init.
 * Update runs UpdateStage until it reports false, then quits. The stored role serves as the
 * source. The two ChangeRoleState methods send QTE or idle events to that role's control state
 * machine.
 */
using UnityEngine;

public class QTERoleSingle : QTEAutoStage
{
    public Role m_cRole { get; private set; }

    public QTERoleSingle()
    {
       
    }

    /// <summary>
    /// The copy leaves m_cRole unset. Each instance gets its role through Init(role).
    /// </summary>
    public QTERoleSingle(QTERoleSingle qte)
        : base(qte)
    {

    }

    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override bool Update()
    {
        if (m_cRole == null)
        {
            return false;
        }

        if (!UpdateStage())
        {
            Quit();
            return false;
        }

        return true;
    }

    public override QTEBase Clone()
    {
        QTERoleSingle qte = new QTERoleSingle(this);
        return qte;
    }

    public override void Quit()
    {
        QuitStage();
    }

    public override void ChangeRoleStateToQTE()
    {
        if (m_cRole != null) {		
		    ModControlMFS modCrtlMfs = m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
			modCrtlMfs.ChangeState(new ControlEventQTE(true));
        }
    }

    public override void ChangeRoleStateToIdle()
    {
		if(m_cRole == null)
		{
			return;
		}
		
        ModControlMFS modCrtlMfs = m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        modCrtlMfs.ChangeState(new ControlEventIdle(true));
    }

    public override bool Init(Role role)
    {
        if (role == null)
        {
            return false;
        }

        m_cRole = role;
        Init();
        return true;
    }

    public override Role GetSourceRole()
    {
        return m_cRole;
    }

    /// <summary>
    /// Needs a bound role, because m_cRole is dereferenced without a check.
    /// </summary>
    public override Transform GetSourceTrans()
    {
        return m_cRole.GetTrans();
    }

    public override void RemoveTargetRole()
    {
        m_cRole = null;
    }
}
