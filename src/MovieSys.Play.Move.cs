/*
 * Moves a role through scripted movie steps: walking, running or flying to a point, jumping, and
 * turning to an angle. On its first Update, each step class looks up its role by type and id and
 * builds a movement or rotation controller. It then advances that controller each tick and returns
 * false once the controller's Update returns false or the controller is null. MoviePlayerMove
 * holds a mixed list of move steps and writes a short type code before each one, so Read and
 * TextRead can rebuild the right class, then runs the steps one at a time. MoviePlayerRotate does
 * the same for rotation steps only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


// 移动到指定点
public class MoviePlayerMoveData : MovieDataBase
{
    Vector3                             m_vecPos                            = Vector3.zero;         // 相对于玩家出生点的坐标
    float                               m_fSpeed                            = 0.0f;                 // 移动速度

    int                                 m_sRoleType                         = 0;                    // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_sTypeId                           = 0;                    // 指定播放动画的主角id
    /// <summary>
    /// Controller built on the first Update. It is set to null when it finishes or when Clear runs.
    /// </summary>
    MoveBase                            m_cCurrentMove                      = null;

    public MoviePlayerMoveData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // Position, then speed. Read must use the same order.
        cs.Write(m_vecPos);
        cs.Write(m_fSpeed);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_vecPos = cs.ReadVector3();
        m_fSpeed = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Reads four entries in order: x, y and z of the target, then the speed. The index moves
        // past each one. The base data is not read here, unlike Read.
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);

        m_vecPos = new Vector3(x, y, z);

        m_fSpeed = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        // The controller is built only in the start branch of Update.
        m_cCurrentMove = null;
    }

    public override bool Update()
    {
        // Runs once. It builds a MoveTarget that walks toward m_vecPos at m_fSpeed with gravity
        // on, sets RotateWhenMove to false and uses a turn speed of 500.
        if(!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            m_cCurrentMove = new MoveTarget(role, role.GetTrans().GetComponent<CharacterController>());
            (m_cCurrentMove as MoveTarget).RotateWhenMove = false;
            (m_cCurrentMove as MoveTarget).SetTurnSpeed(500.0f);
            m_cCurrentMove.Reset(ACTION_INDEX.AN_WALK, m_fSpeed);
            m_cCurrentMove.SetTargetPos(m_vecPos);
            m_cCurrentMove.SwitchGravity(true);
            m_cCurrentMove.SwitchRotate(true);
        }

        // A null controller also ends the step. So after Clear, if the start branch does not run
        // again, the step finishes on its next tick.
        if(m_cCurrentMove == null || !m_cCurrentMove.Update())
        {
            m_cCurrentMove = null;

            // On finish the role is set to a looping idle clip. The run and fly steps do not do
            // this.
            Role role    = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            ModAnimation ani = (ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION);
            ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1.0f, WrapMode.Loop, false, false);

            Debug.Log("End Move" + m_vecPos.ToString());

            return false;
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
    }
}

// 直线运动
public class MoviePlayerRunData : MovieDataBase
{
    Vector3                             m_vecPos                            = Vector3.zero;         // 相对于玩家出生点的坐标
    float                               m_fSpeed                            = 0.0f;                 // 移动速度

    int                                 m_sRoleType                         = 0;                    // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_sTypeId                           = 0;                    // 指定播放动画的主角id
    /// <summary>
    /// Controller built on the first Update. It is set to null when it finishes or when Clear runs.
    /// </summary>
    MoveBase                            m_cCurrentMove                      = null;

    public MoviePlayerRunData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_vecPos);
        cs.Write(m_fSpeed);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_vecPos = cs.ReadVector3();
        m_fSpeed = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);

        m_vecPos = new Vector3(x, y, z);

        m_fSpeed = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        m_cCurrentMove = null;
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            m_cCurrentMove = new MoveTarget(role, role.GetTrans().GetComponent<CharacterController>());
            // Set up like the walk step but with the run clip, rotation off, and no turn settings.
            // No idle clip is played when it ends.
            m_cCurrentMove.Reset(ACTION_INDEX.AN_RUN, m_fSpeed);
            m_cCurrentMove.SetTargetPos(m_vecPos);
            m_cCurrentMove.SwitchGravity(true);
            m_cCurrentMove.SwitchRotate(false);
        }

        // Ends when the controller reports it is done or was set to null, and leaves the role's
        // clip unchanged.
        if (m_cCurrentMove == null || !m_cCurrentMove.Update())
        {
            m_cCurrentMove = null;
            Debug.Log("End Move" + m_vecPos.ToString());
            return false;
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
    }
}

// 飞行
public class MoviePlayerFlyData : MovieDataBase
{
    Vector3                             m_vecPos                            = Vector3.zero;         // 相对于玩家出生点的坐标
    float                               m_fSpeed                            = 0.0f;                 // 移动速度

    int                                 m_sRoleType                         = 0;                    // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_sTypeId                           = 0;                    // 指定播放动画的主角id
    /// <summary>
    /// Controller built on the first Update and set to null when it finishes or when Clear runs.
    /// </summary>
    MoveBase                            m_cCurrentMove                      = null;

    public MoviePlayerFlyData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_vecPos);
        cs.Write(m_fSpeed);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_vecPos = cs.ReadVector3();
        m_fSpeed = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);

        m_vecPos = new Vector3(x, y, z);

        m_fSpeed = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        m_cCurrentMove = null;
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            m_cCurrentMove = new MoveTarget(role, role.GetTrans().GetComponent<CharacterController>());
            m_cCurrentMove.Reset(ACTION_INDEX.AN_RUN, m_fSpeed);
            m_cCurrentMove.SetTargetPos(m_vecPos);
            // Unlike the run step, gravity is switched off. The clip, speed, target and rotation
            // settings match the run step.
            m_cCurrentMove.SwitchGravity(false);
            m_cCurrentMove.SwitchRotate(false);
        }

        if (m_cCurrentMove == null || !m_cCurrentMove.Update())
        {
            m_cCurrentMove = null;
            Debug.Log("End Move" + m_vecPos.ToString());
            return false;
        }

        return true;
    }
}

// 飞行 自定义目标动作
public class MoviePlayerFlyExData : MovieDataBase
{
    Vector3                             m_vecPos                            = Vector3.zero;         // 相对于玩家出生点的坐标
    float                               m_fSpeed                            = 0.0f;                 // 移动速度

    /// <summary>
    /// Action index of the clip played while moving. It is serialized after the position and speed.
    /// </summary>
    int                                 m_iAni                              = 0;
    int                                 m_sRoleType                         = 0;                    // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_sTypeId                           = 0;                    // 指定播放动画的主角id
    MoveBase                            m_cCurrentMove                      = null;

    public MoviePlayerFlyExData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_vecPos);
        cs.Write(m_fSpeed);

        cs.Write(m_iAni);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_vecPos = cs.ReadVector3();
        m_fSpeed = cs.ReadFloat();

        m_iAni = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);

        m_vecPos = new Vector3(x, y, z);

        m_fSpeed = Convert.ToSingle(infoList[index++]);

        // The text layout matches Read: x, y, z, speed, then the action index.
        m_iAni = Convert.ToInt32(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        m_cCurrentMove = null;
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            m_cCurrentMove = new MoveTarget(role, role.GetTrans().GetComponent<CharacterController>());
            // The clip comes from m_iAni, cast directly to ACTION_INDEX, instead of a fixed
            // action. Otherwise this step matches the fly step.
            m_cCurrentMove.Reset((ACTION_INDEX)m_iAni, m_fSpeed);
            m_cCurrentMove.SetTargetPos(m_vecPos);
            m_cCurrentMove.SwitchGravity(false);
            m_cCurrentMove.SwitchRotate(false);
        }

        if (m_cCurrentMove == null || !m_cCurrentMove.Update())
        {
            m_cCurrentMove = null;
            Debug.Log("End Move" + m_vecPos.ToString());
            return false;
        }

        return true;
    }
}

// 跳
public class MoviePlayerJumpData : MovieDataBase
{
    /// <summary>
    /// Jump height passed to the MoveJump controller.
    /// </summary>
    float                               m_fHeight                           = 0.0f;
    float                               m_fSpeed                            = 0.0f;                 // 移动速度

    int                                 m_iRoleType                         = 0;                    // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_iTypeId                           = 0;                    // 指定播放动画的主角id
    MoveBase                            m_cCurrentMove                      = null;

    public MoviePlayerJumpData(int role_type, int type_id)
    {
        m_iRoleType = role_type;
        m_iTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_fHeight);
        cs.Write(m_fSpeed);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_fHeight = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Reads height, then speed. A jump has no target position.
        m_fHeight = Convert.ToSingle(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        m_cCurrentMove = null;
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_iRoleType, m_iTypeId);

            // SetJumpHeight is called before Reset, while the target steps set their target after
            // Reset.
            m_cCurrentMove = new MoveJump(role, role.GetTrans().GetComponent<CharacterController>());
            m_cCurrentMove.SetJumpHeight(m_fHeight);

            m_cCurrentMove.Reset(ACTION_INDEX.AN_JUMP, m_fSpeed);
        }

        if (m_cCurrentMove == null || !m_cCurrentMove.Update())
        {
            m_cCurrentMove = null;
            Debug.Log("End Move Jump");
            return false;
        }

        return true;
    }
}

// 旋转
public class MoviePlayerRotateData : MovieDataBase
{
    /// <summary>
    /// Target facing as a yaw angle in degrees around the vertical axis.
    /// </summary>
    float                               m_fAngle                = 0.0f;

    int                                 m_sRoleType             = 0;                           // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                 m_sTypeId               = 0;                           // 指定播放动画的主角id
    RotateNormal                        m_cRotate               = null;

    public MoviePlayerRotateData(int role_type, int type_id)
    {
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_fAngle);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_fAngle = cs.ReadFloat();
    }

    /// <summary>
    /// Unlike the move steps, this reader lets the base read its entries first, so the rotation
    /// step's text layout includes the base data.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_fAngle = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);

            // Turns the yaw into a direction. For example, 0 gives Vector3.forward and 90 gives
            // about Vector3.right.
            Vector3 dir = Quaternion.Euler(new Vector3(0, m_fAngle, 0)) * Vector3.forward;
            m_cRotate = new RotateNormal(role, role.GetTrans().GetComponent<CharacterController>());
            // The turn uses the walk clip with a speed of 300.
            m_cRotate.Reset(ACTION_INDEX.AN_WALK, 300.0f);
            m_cRotate.SetRotateDir(dir);
        }

        // When the turn ends or the controller is null, the role goes to a looping idle clip and
        // the step returns false.
        if (m_cRotate == null || !m_cRotate.Update())
        {
            m_cRotate = null;

            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
            ModAnimation ani = (ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION);
            ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1.0f, WrapMode.Loop, false, false);

            Debug.Log("End Move MoviePlayerRotate!");
            return false;
        }

        return true;
    }
}

// 动作复合
public class MoviePlayerMove : MovieCombine
{
    int							            m_iRoleType                         = 0;                    // 指定角色类型：ROLE_TYPE_PLAYER, ROLE_TYPE_MONSTER, ROLE_TYPE_NPC
    int							            m_iTypeId                           = 0;                    // 指定播放动画的主角id

    /// <summary>
    /// Mixed step list. When writing, GetMoveType records each entry's class as a type code.
    /// </summary>
    List<MovieDataBase>                     m_lstMoves                          = null;
    int                                     m_iIndex                            = 0;

    public MoviePlayerMove(int role_type, int id)
    {
        m_iRoleType = role_type;
        m_iTypeId = id;

        m_lstMoves = new List<MovieDataBase>();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_lstMoves.Count);
        for (int i = 0; i < m_lstMoves.Count; i++)
        {
            // Each step is preceded by its type code so Read can choose the class. GetMoveType
            // gives -1 for any class outside its checks.
            cs.Write(GetMoveType(m_lstMoves[i]));
            m_lstMoves[i].Write(cs);
        }
    }

    /// <summary>
    /// The is checks run in order, so the first matching class gives the code.
    /// </summary>
    private static short GetMoveType(MovieDataBase md)
    {
        if (md is MoviePlayerMoveData) return (short)MOVIE_MOVE.MM_MOVE;
        if (md is MoviePlayerFlyData) return (short)MOVIE_MOVE.MM_FLY;
        if (md is MoviePlayerJumpData) return (short)MOVIE_MOVE.MM_JUMP;
        if (md is MoviePlayerRunData) return (short)MOVIE_MOVE.MM_RUN;
        if (md is MoviePlayerFlyExData) return (short)MOVIE_MOVE.MM_FLY_EX;
        if (md is MoviePlayerTransmitData) return (short)MOVIE_MOVE.MM_TRANSMIT;
        return -1;
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        int c = cs.ReadInt32();

        m_lstMoves.Clear();
        for (int i = 0; i < c; i++)
        {
            // The code read here picks which step class is built before its fields are read.
            short sType = cs.ReadInt16();

            MovieDataBase md = null;
            switch ((MOVIE_MOVE)sType)
            {
                case MOVIE_MOVE.MM_MOVE: md = new MoviePlayerMoveData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_FLY: md = new MoviePlayerFlyData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_JUMP: md = new MoviePlayerJumpData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_RUN: md = new MoviePlayerRunData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_FLY_EX: md = new MoviePlayerFlyExData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_TRANSMIT: md = new MoviePlayerTransmitData(m_iRoleType, m_iTypeId); break;
                // On an unknown code, reading logs an error and stops. The list keeps the steps
                // read so far, and the loop reads no further entries.
                default:
                    {
                        Debug.LogError("Error : No this type.");
                        return;
                    }
            }

            md.Read(cs);
            m_lstMoves.Add(md);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int c = Convert.ToInt32(infoList[index++]);

        m_lstMoves.Clear();
        for (int i = 0; i < c; i++)
        {
            // Text layout per step: the type code, then that step's own fields.
            short sType = Convert.ToInt16(infoList[index++]);

            MovieDataBase md = null;
            switch ((MOVIE_MOVE)sType)
            {
                case MOVIE_MOVE.MM_MOVE: md = new MoviePlayerMoveData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_FLY: md = new MoviePlayerFlyData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_JUMP: md = new MoviePlayerJumpData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_RUN: md = new MoviePlayerRunData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_FLY_EX: md = new MoviePlayerFlyExData(m_iRoleType, m_iTypeId); break;
                case MOVIE_MOVE.MM_TRANSMIT: md = new MoviePlayerTransmitData(m_iRoleType, m_iTypeId); break;
                default:
                    {
                        Debug.LogError("Error : No this type.");
                        return;
                    }
            }

            md.TextRead(infoList, ref index);
            m_lstMoves.Add(md);
        }
    }

    public override void Clear()
    {
        base.Clear();

        m_iIndex = 0;
        foreach (var item in m_lstMoves)
        {
            item.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // Every step has already finished, so the container reports done.
        if (m_iIndex >= m_lstMoves.Count)
            return false;

        if (!m_lstMoves[m_iIndex].Update())
        {
            m_iIndex += 1;
        }

        // Example with two steps: the tick on which step 1 returns false moves the index to 2,
        // sets the role to a looping idle clip and still returns true. The next tick sees the
        // index at the count and returns false.
        if (m_iIndex >= m_lstMoves.Count)
        {
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_iRoleType, m_iTypeId);
            if (role != null)
            {
                ModAnimation ani = (ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION);
                ani.PlayAnimation(ACTION_INDEX.AN_IDLE, 1.0f, WrapMode.Loop, false, false);
                // The finish is logged only outside the editor.
                if (!Application.isEditor)
                    Debug.Log("MoviePlayerMove : " + m_iIndex + "___" + m_lstMoves.Count);
            }
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();

        foreach (var item in m_lstMoves)
        {
            item.Destroy();
        }
    }
}

/// <summary>
/// Runs MoviePlayerRotateData steps one after another on one role, each built with this container's
/// role type and id.
/// </summary>
public class MoviePlayerRotate : MovieCombine
{
    int							            m_sRoleType               = 0;                           // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                                     m_sTypeId                 = 0;                           // 指定播放动画的主角id

    /// <summary>
    /// Current rotation step. Clear sets it back to 0.
    /// </summary>
    int                                     m_iIndex                  = 0;
    List<MoviePlayerRotateData>             m_lstRotates              = new List<MoviePlayerRotateData>();

    public MoviePlayerRotate(int role_type, int id)
    {
        m_sRoleType = role_type;
        m_sTypeId = id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_lstRotates.Count);
        for (int i = 0; i < m_lstRotates.Count; i++)
        {
            m_lstRotates[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        int c = cs.ReadInt32();

        m_lstRotates.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayerRotateData md = new MoviePlayerRotateData(m_sRoleType, m_sTypeId);
            md.Read(cs);
            m_lstRotates.Add(md);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int c = Convert.ToInt32(infoList[index++]);

        m_lstRotates.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayerRotateData md = new MoviePlayerRotateData(m_sRoleType, m_sTypeId);
            md.TextRead(infoList, ref index);
            m_lstRotates.Add(md);
        }
    }

    public override void Clear()
    {
        base.Clear();

        m_iIndex = 0;
        foreach (var item in m_lstRotates)
        {
            item.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (m_iIndex >= m_lstRotates.Count)
            return false;

        // A finished step advances the index on the same tick, and the next step starts on the
        // following tick. Update returns false once every step is done.
        if (!m_lstRotates[m_iIndex].Update())
        {
            m_iIndex += 1;
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();

        foreach (var item in m_lstRotates)
        {
            item.Destroy();
        }
    }
}
