/*
 * Runs a jump for a role as a state machine from START through UP, TURN, DOWN and END to COMPLETE.
 * It pairs a ControllerMovePhysics that applies Force to the CharacterController with a one-shot
 * animation player. SetActor must come first because it builds both helpers and resets the clip
 * table; ResetAnimation, SetDampGravity and then SetTargetPos follow it. The first Update hands
 * Force to the mover, derives the turn threshold if none was given and marks the role to ignore
 * collisions, a mark that END or Quit removes. Update returns false once the jump finishes or
 * cannot run.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleJump:RoleBev
{
    public enum JUMP_STATE
    {
        START,
        UP,
        TURN,
        DOWN,
        END,
        COMPLETE
    }
    public Vector3 Force;
    private JUMP_STATE state;
    private ControllerMovePhysics move;
    private PlayRoleAnimationOnce play;
    private float turnSpeed;
    /// <summary>
    /// These sound ids play only when positive; zero or negative means silence.
    /// </summary>
    public int soundStartJump;
    private bool startSoundPlayed=false;
    public int soundJumpAir;
    public int soundEndJump;
    private SoundData airSound;
    /// <summary>
    /// Upward force component at or below which UP switches to TURN; when left at zero it is
    /// derived from the TURN clip on the first Update.
    /// </summary>
    public float StartTurnSpeed
    {
        get { return turnSpeed; }
        set { turnSpeed = value; }
    }

    /// <summary>
    /// Clip index per state, filled with defaults by SetActor and overridable through
    /// ResetAnimation; COMPLETE has no entry.
    /// </summary>
    private Dictionary<JUMP_STATE, int> aniInex = new Dictionary<JUMP_STATE, int>();

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        
        if (move == null)
        {
            return false;
        }
        if (play == null)
        {
            return false;
        }
        // Force is handed to the mover only here, so SetTargetPos must run before the first Update
        // of a jump to take effect.
        if (!isStarted)
        {
            move.SetForce(Force);
            play.AniINdex=aniInex[JUMP_STATE.START];
            if (turnSpeed == 0)
            {
                SetTurnSpeed((ACTION_INDEX)aniInex[JUMP_STATE.TURN]);
            }
			SceneManager.RoleMan.AddIgnoreColliderRole(role);
            isStarted = true;
        }

        switch (state)
        {
            case JUMP_STATE.START:
                {
                    // A jump with no upward force skips START, UP and TURN and goes straight to
                    // the falling loop.
                    if (move.Force.y<=0)
                    {
                        state = JUMP_STATE.DOWN;
                        play.ModAni.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.DOWN], WrapMode.Loop);
                    }
                    else
                    {
                        if (!startSoundPlayed)
                        {
                            PlayStartSound();
                            startSoundPlayed = true;
                        }
                        // The role is not moved during START; movement begins only after the start
                        // clip has finished.
                        if (!play.Update())
                        {
                            state = JUMP_STATE.UP;
                            play.ModAni.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.UP], WrapMode.Loop);
                        }
                    }
                   
                }
                break;
            case JUMP_STATE.UP:
                {
                    move.Update();
                    if (move.Force.y <= turnSpeed)
                    {
                        state = JUMP_STATE.TURN;
                        play.AniINdex = aniInex[JUMP_STATE.TURN];
                        play.Reset();
                    }
                }
                break;
            case JUMP_STATE.TURN:
                {
                    move.Update();
                    // Landing is tested after the clip check, so landing in the same frame that
                    // the turn clip ends goes to END rather than DOWN.
                    if (!play.Update())
                    {
                        state = JUMP_STATE.DOWN;
                        play.ModAni.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.DOWN], WrapMode.Loop);
                    }
                    if (move.IsGrounded())
                    {
                        PlayStopSound();
                        move.Enable = false;
                        play.AniINdex = aniInex[JUMP_STATE.END];
                        play.Reset();
                        state = JUMP_STATE.END;
                    }

                }
                break;
            case JUMP_STATE.DOWN:
                {
                    move.Update();
                    if (move.IsGrounded())
                    {
                        PlayStopSound();
                        move.Enable = false;
                        play.AniINdex = aniInex[JUMP_STATE.END];
                        play.Reset();
                        state = JUMP_STATE.END;
                    }
                }
                break;
            case JUMP_STATE.END:
                {
                    // Returns false once from here; afterwards COMPLETE keeps returning false
                    // until Reset.
                    if (!play.Update())
                    {
                        SceneManager.RoleMan.RemoveIgnoreColliderRole(role);
                        state = JUMP_STATE.COMPLETE;
                        return false;
                    }
                }
                break;
            case JUMP_STATE.COMPLETE:
                return false;
        }
        return true;
    }

    private void SetEmptyAniAsDefault()
    {
        aniInex.Clear();
        aniInex.Add(JUMP_STATE.START, GetDefoultAniIndex(JUMP_STATE.START));
        aniInex.Add(JUMP_STATE.UP, GetDefoultAniIndex(JUMP_STATE.UP));
        aniInex.Add(JUMP_STATE.TURN, GetDefoultAniIndex(JUMP_STATE.TURN));
        aniInex.Add(JUMP_STATE.DOWN, GetDefoultAniIndex(JUMP_STATE.DOWN));
        aniInex.Add(JUMP_STATE.END, GetDefoultAniIndex(JUMP_STATE.END));
    }
    /// <summary>
    /// True from END on, that is once the role has landed, including after the jump completed.
    /// </summary>
    public bool IsGrounded()
    {
        return state >= JUMP_STATE.END ? true : false;
    }
    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        move = new ControllerMovePhysics(role.roleGameObject.RoleController, Vector3.zero, true);
        play = new PlayRoleAnimationOnce();
        play.SetActor(role);
        SetEmptyAniAsDefault();
    }
    /// <summary>
    /// Must be called after SetActor, which clears the table back to defaults.
    /// </summary>
    public void ResetAnimation(JUMP_STATE state, int index)
    {
        aniInex[state] = index;
    }

    private int GetAniIndex(JUMP_STATE state)
    {
        if (aniInex[state] == 0)
        {
            int index = GetDefoultAniIndex(state);
            aniInex[state] = index;
        }
        return aniInex[state];
    }
    public override void Quit()
    {
        base.Quit();
        SceneManager.RoleMan.RemoveIgnoreColliderRole(role);
    }

    private int GetDefoultAniIndex(JUMP_STATE state)
    {
        ACTION_INDEX aniIndex;
        switch(state)
        {
            case JUMP_STATE.START:
                aniIndex = ACTION_INDEX.AN_JUMP_START_GROUND;
                break;
            case JUMP_STATE.UP:
                aniIndex = ACTION_INDEX.AN_JUMP_UP;
                break;
            case JUMP_STATE.TURN:
                aniIndex = ACTION_INDEX.AN_JUMP_TURN;
                break;
            case JUMP_STATE.DOWN:
                aniIndex = ACTION_INDEX.AN_JUMP_DOWN;
                break;
            case JUMP_STATE.END:
                aniIndex = ACTION_INDEX.AN_JUMP_END;
                break;
            default:
                aniIndex = ACTION_INDEX.AN_NONE;
                break;
        }
        return (int)aniIndex;
    }
    public override void Reset()
    {
        // Requires SetActor first, since play and move are dereferenced; clearing the sound flag
        // lets the start sound play again on the next jump.
        base.Reset();
        state = JUMP_STATE.START;
        play.Reset();
        move.Reset();
        startSoundPlayed = false;
    }
    /// <summary>
    /// Example: a 0.6 second TURN clip gives 0.3 times 17, a threshold of 5.1, so TURN starts once
    /// the mover's upward force drops to 5.1 or less.
    /// </summary>
    private void SetTurnSpeed(ACTION_INDEX index)
    {
        ModAnimation modAni = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        float aniLength = modAni.GetAnimationLength(index) * 0.5f;
        turnSpeed = 17 * aniLength;
    }
    public void SetDampGravity(float airDamp, float groundDamp, float gravity)
    {
        move.GroundDamp = groundDamp;
        move.AirDamp = airDamp;
        move.Gravity = gravity;
    }

    /// <summary>
    /// Solves for the launch force that reaches targetPos in costTime from the role's current
    /// position, using the mover's present gravity and air damping, so call SetDampGravity first.
    /// </summary>
    public void SetTargetPos(Vector3 targetPos, float costTime)
    {
        Vector3 force=MoveFunction.CalculateJumpFoceBetweenPointsByTime(costTime, move.Gravity, move.AirDamp, role.GetPos(), targetPos);
        Force = force;
    }

    private void PlayStartSound()
    {
        // The air sound is given the role's transform, while the start and end sounds get only its
        // current position.
        if (soundJumpAir > 0)
        {
            SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, role.GetTrans(), soundJumpAir, false);
        }

        if (soundStartJump > 0)
        {
            SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, role.GetPos(), soundStartJump, false);
        }
  
    }
    private void PlayStopSound()
    {
        if (soundEndJump > 0)
        {
            SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, role.GetPos(), soundEndJump, false);
        }
    }
}
