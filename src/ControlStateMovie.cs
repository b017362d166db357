/*
 * Cutscene state that adds no animation or movement of its own. Each frame it only runs the base
 * update. Between EnterProcess and ExitProcess it pauses the role's AI behaviour module, if there
 * is one.
 */
using UnityEngine;


public class ControlStateMovie : ControlStateBase
{
	
	public ControlStateMovie(Role role, CharacterController control, ModControlMFS mcm) 
		: base(role, control, mcm, CONTROL_STATE.MOVIE) 
	{
	
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
        return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);
        return true;
	}

	public override void OnExit()
	{
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
	}

    public override void EnterProcess()
    {
        base.EnterProcess();

        // modBevAi can be null for roles without an AI behaviour module, and then no pause is set.
        if (modBevAi != null)
            modBevAi.bPause = true;
    }

    public override void ExitProcess()
    {
        base.ExitProcess();
        if (modBevAi != null)
            modBevAi.bPause = false;
    }
}
