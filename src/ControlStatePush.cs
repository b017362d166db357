/*
 * Pushes a target that has its own CharacterController and moves the pusher along with it. On
 * entry the pusher turns to face the target on the horizontal plane and shoves it by the event's
 * power. The pusher is then put back at the same offset from the target, so it follows the
 * target's move. Every frame the pusher is pressed downward, the target is moved along the
 * pusher-to-target direction and the pusher is moved forward, each by the same power.
 */
using UnityEngine;


public class ControlStatePush : ControlStateBase
{
	private MoveBackForward m_cMove;
	
	private float m_fPower;
    private GameObject m_cTargetObj;
    private Vector3 m_vecLocalPos;

	public ControlStatePush(Role role, CharacterController control, ModControlMFS mcm) 
        : base(role, control, mcm, CONTROL_STATE.JUMP)
	{
        // The base constructor is given JUMP, but this reassignment makes the state report PUSH.
        m_eStateId = CONTROL_STATE.PUSH;
		m_cMove = new MoveBackForward(role, control);
	}

	public override bool OnEnter (ControlEventBase tmpEvent)
	{
		base.OnEnter (tmpEvent);

        ControlEventPush ev = tmpEvent as ControlEventPush;
        m_cTargetObj = ev.Target;
        m_fPower = ev.Power;

        Vector3 tmpDir = m_cTargetObj.transform.position - m_cRole.GetPos();
        // Zeroing y keeps the facing rotation upright, even when the target stands higher or
        // lower.
        tmpDir.y = 0;
        m_cRole.GetTrans().rotation = Quaternion.LookRotation(tmpDir);

        // The target-to-pusher offset is taken before either of them moves.
        m_vecLocalPos = m_cRole.GetPos() - m_cTargetObj.transform.position;

        CharacterController otherCC = m_cTargetObj.GetComponent<CharacterController>();

        m_cControl.Move(Vector3.up * -1);
        otherCC.Move(tmpDir.normalized * m_fPower);
        // Because the offset is restored after the target has moved, the pusher follows it: if the
        // target moves 0.5 forward, the pusher lands 0.5 forward too.
        m_cRole.GetTrans().position = m_cTargetObj.transform.position + m_vecLocalPos;

		return true;
	}

	public override void OnExit ()
	{
        base.OnExit();
	}

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        Vector3 tmpDir = m_cTargetObj.transform.position - m_cRole.GetPos();
        tmpDir.y = 0;

        CharacterController otherCC = m_cTargetObj.GetComponent<CharacterController>();

        // A large downward move each frame keeps the pusher against the ground.
        m_cControl.Move(Vector3.up * -10f);
        // Power is applied as a distance per frame and is not scaled by frame time.
        otherCC.Move(tmpDir.normalized * m_fPower);
        m_cControl.Move(m_cRole.GetTrans().forward * m_fPower);

        return true;
    }
}
