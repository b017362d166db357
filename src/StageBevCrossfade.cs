/*
 * Drives one named AnimationState between time A and time B, but unlike StageBevAnim it lets Unity
 * advance the time. ChangeBev sets a positive or negative state speed and crossfades to the state.
 * Update only watches for an end being passed, then sets the speed to 0 and records which end was
 * reached. A and B default to the whole clip and can be moved with SetPointAB; SetTimeFromTo must
 * follow it to derive speeds for the new segment.
 */
using UnityEngine;

/// <summary>
//动画播放器
/// </summary>
public class StageBevCrossfade : UpdateBevBase
{
    public const int FrameCount = 30;
    public enum DefineType
    {
        Auto = 0,
        Time = 1,
        Point = 2,
        TimePoint = 3,
        None = Auto,
    }

    //播放方向
    public enum MoveType
    {
        A,
        AtoB,
        BtoA,
        B,
        NONE,
    }

    private Animation m_Target;
    private string m_AnimationState;
    private MoveType m_Type;
    private float m_AtoBSpeed;
    private float m_BtoASpeed;
    private float m_TimeA;
    private float m_TimeB;

    /// <summary>
    /// Default segment is the whole clip, giving speed 1 in both directions.
    /// </summary>
    public StageBevCrossfade(Animation anim, string statename)
    {
        m_Target = anim;
        m_AnimationState = statename;

        m_TimeA = 0;
        m_TimeB = GetLength(anim, statename);

        m_AtoBSpeed = (m_TimeB - m_TimeA) / m_TimeB;
        m_BtoASpeed = (m_TimeB - m_TimeA) / m_TimeB;

        // ClampForever holds the clip on its end frame instead of looping, so the end checks in
        // Update can be met.
        GetState().wrapMode = WrapMode.ClampForever;
    }

    public AnimationState GetState()
    {
        return m_Target[m_AnimationState];
    }

    public static void SetFrame(Animation anim, string statename, int frame)
    {
        AnimationState state = anim[statename];
        state.enabled = true;
        state.speed = 0;
        state.weight = 1;
        state.time = frame / 30.0f;
    }

    public static void SetTime(Animation anim, string statename, float time)
    {
        AnimationState state = anim[statename];
        state.enabled = true;
        state.speed = 0;
        state.weight = 1;
        state.time = time;
    }

    public static float GetLength(Animation anim, string statename)
    {
        return anim[statename].length;
    }

    /// <summary>
    /// Only moves the endpoints and does not recompute the speeds; call SetTimeFromTo afterwards.
    /// </summary>
    public void SetPointAB(float timea, float timeb)
    {
        m_TimeA = timea;
        m_TimeB = timeb;
    }

    /// <summary>
    /// Example: A 1 and B 3 with timeab 4 give speed 0.5, and timeba 1 gives speed 2.
    /// </summary>
    public void SetTimeFromTo(float timeab, float timeba)
    {
        m_AtoBSpeed = (m_TimeB - m_TimeA) / timeab;
        m_BtoASpeed = (m_TimeB - m_TimeA) / timeba;
    }

    private bool HasAnimationState()
    {
        if (m_Target[m_AnimationState] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 切换动画播放类型
    /// </summary>
    public void ChangeBev(MoveType type)
    {
        m_Type = type;
        if (m_Type == MoveType.A)
        {
            if (HasAnimationState())
            {
                GetState().enabled = true;
                GetState().speed = 0;
                GetState().weight = 1;
                GetState().time = m_TimeA;
            }
        }
        else if (m_Type == MoveType.B)
        {
            if (HasAnimationState())
            {
                GetState().enabled = true;
                GetState().speed = 0;
                GetState().weight = 1;
                GetState().time = m_TimeB;
            }
        }
        else if (m_Type == MoveType.AtoB)
        {
            if (HasAnimationState())
            {
                GetState().speed = m_AtoBSpeed;
                m_Target.CrossFade(m_AnimationState);
            }
        }
        else if (m_Type == MoveType.BtoA)
        {
            if (HasAnimationState())
            {
                // A negative speed plays the state backward toward A.
                GetState().speed = -1 * m_BtoASpeed;
                m_Target.CrossFade(m_AnimationState);
            }
        }
        else if (m_Type == MoveType.NONE)
        {
            if (HasAnimationState())
            {
                // NONE freezes the state wherever it is.
                GetState().speed = 0;
            }
        }
    }

    /// <summary>
    /// 获取当前播放状态
    /// </summary>
    public MoveType UpdateType()
    {
        if (HasAnimationState())
        {
            if (m_Target[m_AnimationState].time <= m_TimeA)
            {
                return MoveType.A;
            }
            else if (m_Target[m_AnimationState].time >= m_TimeB)
            {
                return MoveType.B;
            }
        }
        return MoveType.NONE;
    }

    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (m_Type == MoveType.AtoB)
        {
            if (HasAnimationState())
            {
                // Unlike ChangeBev(B), this does not snap: the time stays wherever the last frame
                // left it, possibly past B, and m_Type is set directly.
                if (GetState().time >= m_TimeB)
                {
                    GetState().speed = 0;
                    m_Type = MoveType.B;
                    return false;
                }
            }
            else
            {
                GetState().speed = 0;
                m_Type = MoveType.B;
                return false;
            }
        }
        else if (m_Type == MoveType.BtoA)
        {
            if (HasAnimationState())
            {
                if (GetState().time <= m_TimeA)
                {
                    GetState().speed = 0;
                    m_Type = MoveType.A;
                    return false;
                }
            }
            else
            {
                GetState().speed = 0;
                m_Type = MoveType.A;
                return false;
            }
        }
        return true;
    }
}//class
