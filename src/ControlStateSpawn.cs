/*
 * Plays a spawn behaviour looked up in BornData and bound to this role, pausing the AI while it
 * runs. The behaviour's update drives the state until it reports false. Destroying the state quits
 * the behaviour.
 */
using UnityEngine;

class ControlStateSpawn : ControlStateBase {

	RoleBornBev born;
	
	public ControlStateSpawn(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.SPAWN) {

	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if (born == null)
		{
			return false;
		}

		if (!born.Update())
		{
			return false;
		}




		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);

		ControlEventSpawn spawnCeb = ceb as ControlEventSpawn;

		int index = spawnCeb.BornBevID;
		// IDs of 0 or less fall back to entry 100, so BornBevID 0 loads the same data as 100.
		if (index <= 0)
		{
			index = BornData.DEFAULT_BORN_BEV;
		}

		born = Singleton<BornData>.GetInstance().GetData(index);
		if (born == null)
		{
			return false;
		}

		born.SetActor(m_cRole);

		return true;
	}



	public override void OnExit()
	{
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle ();
	}

    public override bool Destory()
    {
        base.Destory();

        if (born != null)
        {
            // Quit runs only when the state is destroyed, not on a normal exit.
            born.Quit();
        }

        return true;
    }

    public override void EnterProcess()
    {
        base.EnterProcess();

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
