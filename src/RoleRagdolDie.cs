/*
 * Ragdoll death: on its first update it plays an optional death sound and hands Force to a ragdoll
 * move. It then waits for the move to end, keeps the body for the stay time, and runs the destroy
 * behaviour until that finishes, when it disables itself.
 */
using UnityEngine;

public class RoleRagdolDie : RoleDieBev
{
    public Vector3 Force;
    RoleRagdolMove move;
	public int DieSoundID=0;
    public override bool Update()
    {

        if (base.Update() == false)
        {
            return false;
        }
        if (isStarted == false)
        {
			if(DieSoundID>0)
			{
				SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound,role.GetTrans(),DieSoundID);
			}
            move.Force = Force;
            isStarted = true;
        }

        switch (state)
        {
            case STATE.START:
                if (move.Update() == false)
                {
                    timeCount = 0;
                    state = STATE.RUN;
                }
                // When the move ends this frame the timer was just zeroed, so RUN starts with this
                // frame's time already counted.
                timeCount += GameTime.deltaTime;
                // Caps the ragdoll stage at five seconds even if the move never reports
                // completion.
                if (timeCount >= 5f)
                {
                    timeCount = 0;
                    state = STATE.RUN;
                }
				
                break;
            case STATE.RUN:
                if (timeCount >= bodyStayTime)
                {
                    destroyBev = GetDestroyBev((DESTROY_TYPE)destroyType);
					state = STATE.END;
                }
                timeCount += GameTime.deltaTime;
                break;
            case STATE.END:
                if (destroyBev == null)
                {
                    this.Enable = false;
                }
                else if (destroyBev.Update() == false)
                {
                    this.Enable = false;
                }
                break;
        }

        return true;
    }

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        move = new RoleRagdolMove();
        move.SetActor(role);
    }
}
