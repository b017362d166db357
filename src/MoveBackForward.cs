/*
 * Drives a character along its facing direction through the CharacterController, forward or back
 * by the sign of m_fSpeed. After Reset it runs at constant speed until a distance limit is met.
 * After ResetPhysicsMove it starts at a computed speed that a constant deceleration brings to zero
 * over the requested time. When enabled, a ControlllerPositionCorrect can also end the move by
 * failing its Update.
 */
using UnityEngine;

public class MoveBackForward : MoveBase
{
    private Vector3 m_vecStartPos = new Vector3();
    private float m_fTime = 0.0f;
    private ControlllerPositionCorrect posCorrect;
    private bool enableCorrect;

    /// <summary>
    /// Deceleration per second in physics mode; ResetPhysicsMove overwrites it and the value stays
    /// for later physics moves.
    /// </summary>
    private float GroundDamp = 5.0f;

    public bool EnablePhysics = false;
    public MoveBackForward(Role role, CharacterController cc) : base(role, cc)
    {
        posCorrect = new ControlllerPositionCorrect(cc);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        m_cController.Move(m_cRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);

        if (!EnablePhysics)
        {
            // A zero distance limit or a zero start position switches the limit off; the move is
            // made before this check, so it ends one frame after the limit is reached.
            if ((m_fDis != 0.0f) && (m_vecStartPos != Vector3.zero))
            {
                float fRealDistance = (m_cRole.GetPos() - m_vecStartPos).magnitude;
                if ((Mathf.Abs((GameTime.time - m_fTime) * m_fSpeed) >= Mathf.Abs(m_fDis)) ||
                    (fRealDistance>=Mathf.Abs(m_fDis)))
                {
                    Stop();
                    return false;
                }
            }
        }
        else
        {
            // Speed shrinks toward zero from either sign, and the frame it reaches or crosses zero
            // ends the move.
            if (m_fSpeed > 0)
            {
                m_fSpeed -= GroundDamp * GameTime.deltaTime;
                if (m_fSpeed <= 0)
                {
                    Stop();
                    return false;
                }
            }
            else
            {
                m_fSpeed += GroundDamp * GameTime.deltaTime;
                if (m_fSpeed >= 0)
                {
                    Stop();
                    return false;
                }
            }
        }
        
        if (enableCorrect && (!posCorrect.Update()))
        {
            Stop();
            return false;
        }
        return true;
    }

    /// <summary>
    /// The correction direction comes from the current speed, so enable it after the speed has been
    /// set.
    /// </summary>
    public void OpenCorrect(bool enable)
    {
        enableCorrect = enable;
        if (enable)
        {
            posCorrect.Direction = m_cRole.GetTrans().forward * m_fSpeed;
            posCorrect.Reset();
        }
        else
        {
            posCorrect.Direction = Vector3.zero;
        }
    }

    public override void Reset(ACTION_INDEX ai, float speed)
    {
        base.Reset(ai, speed);
        m_vecStartPos = m_cRole.GetPos();
        m_fTime = GameTime.time;
        // ResetPhysicsMove must be called after this, because Reset turns physics mode off.
        EnablePhysics = false;
    }

    /// <summary>
    /// Example: dis 4 and time 2 give GroundDamp 2·4/4 = 2 and speed 4, which decays to zero in 2 s
    /// after covering 4·2/2 = 4 units; dis −4 gives speed −4. With time ≤ 0 the speed is 0, and the
    /// first Update stops the move.
    /// </summary>
    public void ResetPhysicsMove(float dis,float time)
    {
        float fDis = Mathf.Abs(dis);
        if (time <= 0)
        {
            m_fSpeed = 0;
        }
        else
        { 
            GroundDamp = 2 * fDis / (time * time);
            m_fSpeed = GroundDamp * time;
        }

        m_fSpeed = (dis > 0)?m_fSpeed:-m_fSpeed;
        m_bEnbale = true;
        m_fTime = GameTime.time;
        EnablePhysics = true;
        m_bGravity = true;
    }

    public override void Stop()
    {
        base.Stop();
    }
}
