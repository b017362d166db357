/*
 * Transformation sequence: plays a before animation with a change effect bound at the role's top,
 * swaps the model when it ends, then plays an after animation and reports false once that
 * finishes. SetActor must run first to create the player, and SetValue replaces the default
 * animation and effect IDs.
 */
using UnityEngine;

public class RoleTransformer : RoleBev
{
    enum State
    {
        BEFORE,
        AFTER
    }
    private int beforeAniIndex = 867;
    private int afterAniIndex = 868;
    private int changeEffectId = 663;
    private PlayRoleAnimationOnce play;
    State state = State.BEFORE;
    /// <summary>
    /// The model to switch to; it must be set before the sequence reaches the swap.
    /// </summary>
    public int modelID = 0;

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        play = new PlayRoleAnimationOnce();
        play.ResetPlay = true;
    }

    public void SetValue(int beforeAni, int afterAni, int effect)
    {
        beforeAniIndex = beforeAni;
        afterAniIndex = afterAni;
        changeEffectId = effect;
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        if (isStarted == false)
        {
            play.SetActor(role);
            play.AniINdex = beforeAniIndex;
            play.Reset();
            role.roleGameObject.BindEffect(CHILD_EFFECT_POINT.TOP, changeEffectId, Vector3.zero, Vector3.zero);
            isStarted = true;
        }

        if (state == State.BEFORE)
        {
            if (play.Update() == false)
            {
                role.ChangeModel(modelID,true);
                Debug.Log("...............................................qqqqqqqqqqqqqqqqqqqqqqqqqqqqqq");
                // Rebinds the player after the model change, so the after animation uses the role
                // as changed.
                play.SetActor(role);
                play.AniINdex = afterAniIndex;
                play.Reset();
                state = State.AFTER;
            }
        }
        else if (state == State.AFTER)
        {
            if (play.Update() == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Rewinds the player and stage; modelID and the values from SetValue are kept.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        play.Reset();
        state = State.BEFORE;
    }
}
