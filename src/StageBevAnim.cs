/*
 * Scrubs one named AnimationState by hand. The constructors freeze the state (speed 0, weight 1)
 * and define a segment from time A to time B. ChangeBev either snaps to an end or picks a
 * direction, and Update moves the state's time by delta time multiplied by that direction's speed.
 * When the far end is reached, Update snaps there and returns false. Each speed is the segment
 * length divided by the requested travel time, so a move lasts that many seconds of game time.
 * UpdateType reports which end the state sits at.
 */
using UnityEngine;

/// <summary>
//动画播放器
/// </summary>
public class StageBevAnim : UpdateBevBase
{
    /// <summary>
    /// Frame numbers in this class convert to seconds at 30 per second.
    /// </summary>
    public const int FrameCount = 30;
    public enum DefineType
    {
        Auto = 0,
        Frame = 1,
        /// <summary>
        /// Time shares the value 0 with Auto.
        /// </summary>
        Time = Auto,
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
    /// The segment spans the whole clip, so both speeds are length / length = 1 and a move plays at
    /// normal rate, e.g. 2 s for a 2 s clip.
    /// </summary>
    public StageBevAnim(Animation anim, string statename)
    {
        m_Target = anim;
        m_AnimationState = statename;

        m_TimeA = 0;
        m_TimeB = GetLength(anim, statename);

        m_AtoBSpeed = (m_TimeB - m_TimeA) / m_TimeB;
        m_BtoASpeed = (m_TimeB - m_TimeA) / m_TimeB;

        if (HasAnimationState())
        {
            m_Target[m_AnimationState].enabled = true;
            m_Target[m_AnimationState].speed = 0;
            m_Target[m_AnimationState].weight = 1;
        }
        m_Type = MoveType.NONE;
    }

    /// <summary>
    /// Example: a 3 s clip with atobtime 1.5 gives an A to B speed of 2, so that move takes 1.5 s;
    /// btoatime 6 gives 0.5.
    /// </summary>
    public StageBevAnim(Animation anim, string statename, float atobtime, float btoatime)
    {
        m_Target = anim;
        m_AnimationState = statename;

        m_TimeA = 0;
        m_TimeB = GetLength(anim, statename);

        m_AtoBSpeed = (m_TimeB - m_TimeA) / atobtime;
        m_BtoASpeed = (m_TimeB - m_TimeA) / btoatime;

        if (HasAnimationState())
        {
            m_Target[m_AnimationState].enabled = true;
            m_Target[m_AnimationState].speed = 0;
            m_Target[m_AnimationState].weight = 1;
        }
        m_Type = MoveType.NONE;
    }

    /// <summary>
    /// Frames become seconds at 30 per second: aFrame 15 and bFrame 45 give A = 0.5 s and B = 1.5
    /// s, and atobtime 2 then gives speed 0.5.
    /// </summary>
    public StageBevAnim(Animation anim, string statename, float atobtime, float btoatime, int aFrame, int bFrame)
    {
        m_Target = anim;
        m_AnimationState = statename;

        m_TimeA = aFrame / 30.0f;
        m_TimeB = bFrame / 30.0f;

        m_AtoBSpeed = (m_TimeB - m_TimeA) / atobtime;
        m_BtoASpeed = (m_TimeB - m_TimeA) / btoatime;

        if (HasAnimationState())
        {
            m_Target[m_AnimationState].enabled = true;
            m_Target[m_AnimationState].speed = 0;
            m_Target[m_AnimationState].weight = 1;
        }
        m_Type = MoveType.NONE;
    }

    public static void SetSpeed(Animation anim, string statename, float speed)
    {
        AnimationState state = anim[statename];
        state.speed = speed;
    }

    public static void SetWeight(Animation anim, string statename, int weight)
    {
        AnimationState state = anim[statename];
        state.weight = weight;
    }

    /// <summary>
    /// Freezes the state at full weight and places it on the given frame, e.g. frame 45 becomes 1.5
    /// s.
    /// </summary>
    public static void SetFrame(Animation anim, string statename, int frame)
    {
        AnimationState state = anim[statename];
        state.enabled = true;
        state.speed = 0;
        state.weight = 1;
        state.time = frame / 30.0f;
    }

    /// <summary>
    /// Truncates toward zero, so a time of 1.49 s reads as frame 44.
    /// </summary>
    public static int GetFrame(Animation anim, string statename)
    {
        return (int)(anim[statename].time * 30);
    }

    /// <summary>
    /// 获取当前在那个阶段
    /// </summary>
    public float GetCurPercent(bool atob)
    {
        // Fraction of the way from A to B, clamped at 0 below but not above. Example: A 0.5, B 1.5
        // and time 1.0 give 0.5.
        float temp = m_Target[m_AnimationState].time - m_TimeA;
        if (temp < 0)
        {
            temp = 0;
        }
        float dif = temp / (m_TimeB - m_TimeA);
        return dif;
    }
    public static float GetLength(Animation anim, string statename)
    {
        return anim[statename].length;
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
        // Only A and B move the state's time; AtoB and BtoA just set the direction, and Update
        // does the moving.
        m_Type = type;
        if (m_Type == MoveType.A)
        {
            if (HasAnimationState())
            {
                m_Target[m_AnimationState].time = m_TimeA;
            }
        }
        else if (m_Type == MoveType.B)
        {
            if (HasAnimationState())
            {
                m_Target[m_AnimationState].time = m_TimeB;
            }
        }
        else if (m_Type == MoveType.AtoB)
        {
            if (HasAnimationState())
            {
            }
        }
        else if (m_Type == MoveType.BtoA)
        {
            if (HasAnimationState())
            {
            }
        }
    }

    /// <summary>
    /// 获取当前播放状态
    /// </summary>
    public MoveType UpdateType()
    {
        // Returns NONE whenever the time lies strictly between the ends or the state is missing.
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
                // Time may overshoot B by up to one frame's step; ChangeBev(B) then snaps it back
                // to exactly B.
                m_Target[m_AnimationState].time += GameTime.deltaTime * m_AtoBSpeed;
                if (m_Target[m_AnimationState].time >= m_TimeB)
                {
                    ChangeBev(MoveType.B);
                    return false;
                }
            }
            else
            {
                // Without the state, the move counts as finished at once.
                ChangeBev(MoveType.B);
                return false;
            }
        }
        else if (m_Type == MoveType.BtoA)
        {
            if (HasAnimationState())
            {
                m_Target[m_AnimationState].time -= GameTime.deltaTime * m_BtoASpeed;
                if (m_Target[m_AnimationState].time <= m_TimeA)
                {
                    ChangeBev(MoveType.A);
                    return false;
                }
            }
            else
            {
                ChangeBev(MoveType.A);
                return false;
            }
        }
        return true;
    }
}//class
