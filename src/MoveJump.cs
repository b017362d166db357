/*
 * Runs a jump as a state machine through START, UP, TURN, DOWN, END and COMPLETE, each tied to an
 * animation index and its length. SetJumpForce or a Reset overload sets the launch velocity, and
 * Reset copies it into currentForce. MoveUpdate then integrates currentForce each frame with a
 * fixed downward acceleration and a small horizontal drag. The climb ends when vertical velocity
 * turns negative, and CharacterController.isGrounded detects the landing. After the landing
 * animation has played, Update returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveJump : MoveBase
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

    private float m_fStartTime = 0.0f;
    private float m_fVerticalSpeed = 0.0f;
    private bool m_bUp;
    private int m_iGroundCount = 0;

    private Vector3 jumpForce = new Vector3();
    private Vector3 currentForce = new Vector3();
    /// <summary>
    /// Animation index per state, paired with aniTime's lengths; every state Update reads must be
    /// registered through ResetAnimation, or the dictionary lookup throws.
    /// </summary>
    Dictionary<JUMP_STATE, int> aniInex = new Dictionary<JUMP_STATE, int>();
    Dictionary<JUMP_STATE, float> aniTime= new Dictionary<JUMP_STATE,float>();

    private JUMP_STATE state= new JUMP_STATE();
    /// <summary>
    /// Seconds spent so far in the current timed state.
    /// </summary>
    private float timeCount=0;
    public MoveJump(Role role, CharacterController control):base(role,control)
    {
        m_iGroundCount = 0;
        // These indices are cast to ACTION_INDEX when played. Their lengths are read at this
        // point, so a missing animation module leaves every length at 0.
        ResetAnimation(JUMP_STATE.UP, 891);
        ResetAnimation(JUMP_STATE.START, 890);
        ResetAnimation(JUMP_STATE.TURN, 892);
        ResetAnimation(JUMP_STATE.DOWN, 893);
        ResetAnimation(JUMP_STATE.END, 894);
        m_bGravity = false;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // A zero force means no jump has been set, so nothing runs.
        if (jumpForce == Vector3.zero)
            return false;

        switch (state)
        { 
            case JUMP_STATE.START:
                {
                    // The start animation is played only on the first frame, while the timer is
                    // still zero.
                    if (timeCount == 0)
                    {                   
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.START], 1.0f, WrapMode.ClampForever, false, true);
                    }
                    timeCount += GameTime.deltaTime;
                    if (timeCount >= aniTime[JUMP_STATE.START])
                    {
                        state = JUMP_STATE.UP;
                        timeCount = 0;
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.UP], 1.0f, WrapMode.Loop, false, true);
                    }
                }
                break;
            case JUMP_STATE.UP:
                {
                    MoveUpdate();                    
                    // The peak is reached when vertical velocity turns negative.
                    if (currentForce.y < 0)
                    {
                        state = JUMP_STATE.TURN;
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.TURN], 1.0f, WrapMode.ClampForever, false, true);
                    }
                }break;
			        // timeCount is zero on entry because START reset it and UP never advances it.
			        // The turn animation plays for its length and then hands over to the looped
			        // DOWN animation, unless the ground is reached first.
			        case JUMP_STATE.TURN:
                {
                    MoveUpdate();
                    if (m_cController.isGrounded)
                    {
                        state = JUMP_STATE.END;
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.END], 1.0f, WrapMode.ClampForever, false, true);
                        timeCount = 0;
                        break;
                    }
                    timeCount += GameTime.deltaTime;
                    if (timeCount >= aniTime[JUMP_STATE.TURN])
                    {
                        state = JUMP_STATE.DOWN;
                        timeCount = 0;
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.DOWN], 1.0f, WrapMode.Loop, false, true);
                    }
                }break;
            case JUMP_STATE.DOWN:
                {
                    MoveUpdate();
                    if (m_cController.isGrounded)
                    {
                        state = JUMP_STATE.END;
                        m_cAnimation.PlayAnimation((ACTION_INDEX)aniInex[JUMP_STATE.END], 1.0f, WrapMode.ClampForever, false, true);
                    }
                }break;
            case JUMP_STATE.END:
                {
                    timeCount += GameTime.deltaTime;
                    if (timeCount >= aniTime[JUMP_STATE.END])
                    {
                        state = JUMP_STATE.COMPLETE;
                        timeCount = 0;
                    }
                } break;
            // COMPLETE keeps returning false until a Reset restarts the jump.
            case JUMP_STATE.COMPLETE:
                {
                    return false;
                }

        }

        return true;
    }


    /// <summary>
    /// SetJumpForce must run first, because Reset copies jumpForce into currentForce.
    /// </summary>
    public void Reset(float height, float hSpeed, Vector3 hDIrection)
    {
        SetJumpForce(height, hSpeed, hDIrection);
        Reset();
    }

    public void Reset(Vector3 jumpFPrce)
    {
        SetJumpForce(jumpFPrce);
        Reset();
    }

    public void Reset()
    {
        currentForce = jumpForce;
        state = JUMP_STATE.START;
        m_bGravity = false;
        timeCount = 0;
        m_bEnbale = true;
    }

    /// <summary>
    /// A length of 0 makes that timed state advance on its first frame.
    /// </summary>
    public void ResetAnimation(JUMP_STATE state,int index)
    {
        float _time = 0.0f;
        if (m_cAnimation != null)
        {
            _time = m_cAnimation.GetAnimationLength((ACTION_INDEX)index);
        }

        if (!aniInex.ContainsKey(state))
        {
            aniInex.Add(state, index);
            aniTime.Add(state, _time);
        }
        else
        {
            aniInex[state] = index;
            aniTime[state] = _time;
        }
    }

    public void SetJumpForce(Vector3 force)
    {
        jumpForce = force;
    }

    public void SetJumpForce(float height,float hSpeed,Vector3 hDIrection)
    {
        // Launch speed from height, using the same 17 per second² that MoveUpdate subtracts:
        // height 2 gives sqrt(68) ≈ 8.25, which rises about 2 units before turning.
        float velocity = (float)Math.Sqrt(height * 2 * 17);
        hDIrection.y = 0;
        hDIrection = hDIrection.normalized * hSpeed;

        SetJumpForce(new Vector3(0,velocity,0)+hDIrection);
    }

    /// <summary>
    /// Moves with the current velocity, then slows the horizontal part by 1 unit/s² against the
    /// launch direction and lowers vertical speed by 17 per second. A launch of (3, 8.25, 0) loses
    /// 1 in x and 17 in y each second.
    /// </summary>
    private void MoveUpdate()
    {
        m_cController.Move(currentForce * GameTime.deltaTime);
        Vector3 force = -jumpForce;
        force.y = 0;
        force = force.normalized;
        force *= 1f * GameTime.deltaTime;
        force.y = -17f * GameTime.deltaTime;
        this.currentForce += force;
    }
}
