/*
 * Death behaviour that plays a death animation, keeps the body for the configured stay time, then
 * runs the chosen destroy behaviour and disables itself. SetActor must run first, since it creates
 * the animation player used by Update and Reset.
 */
using UnityEngine;

public class RoleAnimationDie : RoleDieBev
{
    public int AniIndex = 0;
    PlayRoleAnimationOnce play;

    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        // Reads the animation index after the base stay time, so the data row holds the stay time
        // followed by the index.
        AniIndex = int.Parse(str[index++]);
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        if (isStarted == false)
        {
            // A zero or negative index falls back to a fixed default.
            if (AniIndex <= 0)
            {
                AniIndex = 130;
            }
            play.AniINdex = AniIndex;
            isStarted = true;
        }

        switch (state)
        {
            case STATE.START:
                // Called every frame while the animation plays, not just once.
                DisableController(true);
                if (play.Update() == false)
                {
                    timeCount = 0;
                    state = STATE.RUN;
                }
                break;
            case STATE.RUN:
                if (timeCount >= bodyStayTime)
                {
                    timeCount = 0;
                    state = STATE.END;
                    destroyBev = GetDestroyBev((DESTROY_TYPE)destroyType);
                }
                else
                {
                    timeCount += GameTime.deltaTime;
                }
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

        // Still returns true after finishing; completion is signalled by Enable turning false.
        return true;
    }

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        play = new PlayRoleAnimationOnce();
        play.SetActor(theRole);
        play.RandomPlay = true;
    }

    public override void Reset()
    {
        base.Reset();
        play.Reset();
    }
}
