/*
 * Loops the animation whose index comes from the ControlEventBuff and does no per-frame work
 * beyond the base update. Exit requests idle.
 */
using UnityEngine;

public class ControlStateBuff : ControlStateBase
{
    int m_iAnimation;
    public ControlStateBuff(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.BUFF)
    {
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;


        return true;
    }
    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        ControlEventBuff eBuff = (ControlEventBuff)ceb;
        m_iAnimation = eBuff.Ani;
        m_cAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, 1, WrapMode.Loop, false, false);
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }

    public override bool Destory()
    {
        // Teardown is refused, returning false and skipping base cleanup, while the buff module
        // reports a positive DIZZY or FROZEN value. This keeps the buff state in place while
        // either effect is active.
        ModBuffProperty buffProperty = (ModBuffProperty)m_cRole.GetModule(MODULE_TYPE.MT_BUFF);
        if (buffProperty.GetValue(BUFF_VALUE_TYPE.DIZZY) > 0)
            return false;

        if (buffProperty.GetValue(BUFF_VALUE_TYPE.FROZEN) > 0)
            return false;

        base.Destory();
        return true;
    }

     
}
