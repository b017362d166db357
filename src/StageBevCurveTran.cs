/*
 * Moves and/or rotates a transform along keyframes given as SubNote entries. The constructor
 * builds six AnimationCurves, one per axis for position and for Euler angles, keyed on each note's
 * time. ChangeBev then places the target at the first or last note or starts a move. Update walks
 * time forward or backward, fires each note's callback as it is passed, and applies the curves
 * through StageManagerRot. In local mode the position is the starting local position plus the
 * curve's offset from the first note; otherwise the curve values are used as given.
 */
using UnityEngine;

/// <summary>
/// 曲线平移动画
/// </summary>
public class StageBevCurveTran : UpdateBevBase
{
    public enum MoveType
    {
        AtoB,
        BtoA,
        A,
        B,
        NONE,
    }

    public enum TranType
    {
        Pos,
        Rot,
        Both,
    }

    /// <summary>
    /// Combine copies a transform's current position and Euler angles into the note; the time and
    /// callback are set separately.
    /// </summary>
    public class SubNote
    {
        public Vector3 m_TranPos;
        public Vector3 m_TranRot;
        public float m_Time;
        public Callback m_CallBack;

        public SubNote()
        {
        }
        public void Combine(Transform tran)
        {
            m_TranPos = tran.position;
            m_TranRot = tran.eulerAngles;
        }
    }

    /// <summary>
    /// 目标
    /// </summary>
    public Transform m_Target = null;

    /// <summary>
    /// 播放方向
    /// </summary>
    public MoveType m_MoveType = MoveType.AtoB;
    public TranType m_TranType = TranType.Pos;

    /// <summary>
    /// 数据表
    /// </summary>
    public AnimationCurve m_CurvePosX;
    public AnimationCurve m_CurvePosY;
    public AnimationCurve m_CurvePosZ;
    public AnimationCurve m_CurveRotX;
    public AnimationCurve m_CurveRotY;
    public AnimationCurve m_CurveRotZ;

    /// <summary>
    /// 时间
    /// </summary>
    float m_Time;
    int m_CurIndex;          //标记播放到第几个顶点
    SubNote[] m_Notes;//第几个顶点播放时间

    //初始位置偏差
    Vector3 m_OrginLocalPos;
    //是否是localtransform
    bool m_IsLocal = false;

    public StageBevCurveTran(Transform target, bool islocal, MoveType movetype, TranType tranType, SubNote[] notes)
    {
        m_IsLocal = islocal;
        m_TranType = tranType;
        m_Target = target;
        m_Notes = notes;
        //曲线分解
        m_CurvePosX = new AnimationCurve();
        m_CurvePosY = new AnimationCurve();
        m_CurvePosZ = new AnimationCurve();
        m_CurveRotX = new AnimationCurve();
        m_CurveRotY = new AnimationCurve();
        m_CurveRotZ = new AnimationCurve();
        if (notes.Length > 0)
        {
            // Update walks m_Notes by index and compares times, so notes must be in ascending time
            // order to match the curves.
            for (int i = 0; i < notes.Length; i++)
            {
                m_CurvePosX.AddKey(notes[i].m_Time, notes[i].m_TranPos.x);
                m_CurvePosY.AddKey(notes[i].m_Time, notes[i].m_TranPos.y);
                m_CurvePosZ.AddKey(notes[i].m_Time, notes[i].m_TranPos.z);
                m_CurveRotX.AddKey(notes[i].m_Time, notes[i].m_TranRot.x);
                m_CurveRotY.AddKey(notes[i].m_Time, notes[i].m_TranRot.y);
                m_CurveRotZ.AddKey(notes[i].m_Time, notes[i].m_TranRot.z);
            }
        }

        m_Time = 0;
        m_CurIndex = 0;
        // Must run last, because it reads m_Notes and the curves built above.
        ChangeBev(movetype);
    }

    //每一帧调用
    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // Each note's callback fires when time first reaches that note. The last note stops
        // movement at B. Time also advances while the index is 0, until the first note is reached
        // and the index moves to 1.
        if (m_MoveType == MoveType.AtoB)
        {
            if (m_Time >= m_Notes[m_CurIndex].m_Time)
            {
                EventUtility.SafeDo(m_Notes[m_CurIndex].m_CallBack);
                if (m_CurIndex >= m_Notes.Length - 1)
                {
                    m_MoveType = MoveType.B;
                    m_CurIndex = m_Notes.Length - 1;
                    // Time is clamped to the last note so the target ends exactly at B, not past
                    // it.
                    m_Time = m_Notes[m_Notes.Length - 1].m_Time;
                    SetValue();
                    return false;
                }
                else
                {
                    // Example with notes at 0, 1 and 2 s, starting at index 0 and time 0: the
                    // first Update fires note 0 and moves to index 1, note 1 fires when time
                    // reaches 1, and at 2 note 2 fires and the move ends at B.
                    m_CurIndex++;
                }
            }
            if (m_CurIndex != 0 || m_Time < m_Notes[0].m_Time)
            {
                m_Time += GameTime.deltaTime;
            }
            SetValue();
        }

        if (m_MoveType == MoveType.BtoA)
        {
            // Reads note m_CurIndex - 1; at index 0 the target is at A, so the first pass ends
            // there. The index drops by one at each note passed, and this ends when it reaches 0.
            if (m_CurIndex == 0)
            {
                m_CurIndex = 1;
            }
            if (m_Time <= m_Notes[m_CurIndex - 1].m_Time)
            {
                EventUtility.SafeDo(m_Notes[m_CurIndex - 1].m_CallBack);
                // Example with notes at 0, 1 and 2 s, starting at B (index 2): note 1's callback
                // fires when time drops to 1 and note 0's when it drops to 0, then the move ends
                // at A. Note 2's callback is not fired in this pass.
                m_CurIndex--;
                if (m_CurIndex <= 0)
                {
                    m_MoveType = MoveType.A;
                    m_CurIndex = 0;
                    // Clamped to the first note's time so the target ends exactly at A.
                    m_Time = m_Notes[0].m_Time;
                    SetValue();
                    return false;
                }
            }
            // Time also drops while the index is at the last note, until the note below it is reached.
            if (m_CurIndex != m_Notes.Length - 1 || m_Time > m_Notes[m_CurIndex - 1].m_Time)
            {
                m_Time -= GameTime.deltaTime;
            }
            SetValue();
        }

        return true;
    }

    /// <summary>
    /// 切换动画播放类型
    /// 
    /// </summary>
    public void ChangeBev(MoveType movetype)
    {
        // A and B jump to an end note and fire its callback. AtoB and BtoA keep the current index
        // and time, so a move continues from wherever the last one stopped. Every mode except NONE
        // re-records the local position that local mode builds on.
        m_MoveType = movetype;
        if (m_MoveType == MoveType.A)
        {
            if (m_Notes.Length > 0)
            {
                if (m_Target != null)
                {
                    // In local mode the offset at the first note is zero, so A leaves the target
                    // at its current local position.
                    m_OrginLocalPos = m_Target.localPosition;
                }

                m_CurIndex = 0;
                m_Time = m_Notes[m_CurIndex].m_Time;
                SetValue();
                EventUtility.SafeDo(m_Notes[m_CurIndex].m_CallBack);
            }
        }
        else if (m_MoveType == MoveType.B)
        {
            if (m_Notes.Length > 0)
            {
                if (m_Target != null)
                {
                    // In local mode this adds the full path offset to the current local position,
                    // so B moves the target by that offset from wherever it is.
                    m_OrginLocalPos = m_Target.localPosition;
                }

                m_CurIndex = m_Notes.Length - 1;
                m_Time = m_Notes[m_CurIndex].m_Time;
                SetValue();
                EventUtility.SafeDo(m_Notes[m_CurIndex].m_CallBack);
            }
        }
        else if (m_MoveType == MoveType.NONE)
        {
        }
        else if (m_MoveType == MoveType.AtoB)
        {
            if (m_Target != null)
            {
                m_OrginLocalPos = m_Target.localPosition;
            }
        }
        else if (m_MoveType == MoveType.BtoA)
        {
            if (m_Target != null)
            {
                m_OrginLocalPos = m_Target.localPosition;
            }
        }
    }

    void SetValue()
    {
        if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
        {
            if (m_Target != null)
            {
                // Local example: start local position (1,0,0), first note at (0,0,0) and the curve
                // at (2,0,0) give (3,0,0).
                Singleton<StageManagerRot>.GetInstance().SetPos(
                    m_Target,
                    m_IsLocal,
                    m_IsLocal ?
                    (m_OrginLocalPos + new Vector3(m_CurvePosX.Evaluate(m_Time) - m_CurvePosX.Evaluate(m_Notes[0].m_Time), m_CurvePosY.Evaluate(m_Time) - m_CurvePosY.Evaluate(m_Notes[0].m_Time), m_CurvePosZ.Evaluate(m_Time) - m_CurvePosZ.Evaluate(m_Notes[0].m_Time)))
                    : new Vector3(m_CurvePosX.Evaluate(m_Time), m_CurvePosY.Evaluate(m_Time), m_CurvePosZ.Evaluate(m_Time))
                    );
            }
        }
        if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
        {
            if (m_Target != null)
            {
                // Rotation takes the curve values as given in both modes; only the flag passed to
                // SetRot differs.
                Singleton<StageManagerRot>.GetInstance().SetRot(
                    m_Target,
                    m_IsLocal,
                    new Vector3(m_CurveRotX.Evaluate(m_Time), m_CurveRotY.Evaluate(m_Time), m_CurveRotZ.Evaluate(m_Time))
                    );
            }
        }
    }
}//class
