/*
 * Plays the player's death. ReadData takes an animation index, and SetActor creates the player
 * with RandomPlay set. Update runs START, RUN, then END: START disables the controller and plays
 * the animation once, RUN shows DieGUI a single time and disables the behaviour, and END does
 * nothing.
 */
using UnityEngine;

public class PlayerDieBev : RoleDieBev
{
    public int AniIndex;
    PlayRoleAnimationOnce play;
    public PlayerDieBev() { }
    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);

        // Reads one field after the base fields; int.Parse throws on text that is not an integer.
        AniIndex = int.Parse(str[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (isStarted == false)
        {
            // Zero or negative values are replaced by the fixed default 130.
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
                {
                    // Called every frame while in START.
                    DisableController(true);
                    // A false result from play.Update means the animation is done, so RUN follows
                    // on the next frame.
                    if (!play.Update())
                    {
                        state = STATE.RUN;
                    }
                    break;

                }
            case STATE.RUN:
                {
                    // The death UI opens once after the animation; the behaviour then ends (the
                    // player is dead), and END does nothing further.
                    Singleton<EZGUIManager>.GetInstance().GetGUI<DieGUI>().Show();
                    state = STATE.END;
                    this.Enable = false;
                }
                break;
            case STATE.END:
                {
                    break;
                }
        }
        return true;
    }

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        // play is created here, so SetActor must come before Update or Reset.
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
