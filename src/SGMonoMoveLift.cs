/*
 * Drives a lift between a start pose and an end pose, each a position plus an Euler rotation, with
 * optional door objects at each end. A state machine records whether the lift rests at either end
 * or is travelling. MoveStart picks the next trip from that state and derives constant speeds from
 * the configured cost time. After the delay, Update advances position and rotation until the
 * position reaches the target. The component disables itself on arrival, so Excute re-enables it
 * before each trip, and requests that arrive mid-trip are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SGMonoMoveLift : StageGateMonoBase
{
    private enum MOVE_STATE
    {
        STAY_START,
        STAY_END,
        MOVE_TO_END,
        MOVE_TO_START
    }

    /// <summary>
    /// The public poses can be set in the inspector, but Setting overwrites all four when it runs.
    /// </summary>
    public Vector3 m_vecStartPos;
    public Vector3 m_vecEndPos;
    public Vector3 m_vecStartRot;
    public Vector3 m_vecEndRot;
    public float m_fCostTime;
    public float m_ftimedelay;
    private float m_fStartTime;
    private bool m_bEnable;
    /// <summary>
    /// Time of the latest MoveStart; Update waits m_ftimedelay from it before moving.
    /// </summary>
    private float m_fDelayStartTime;
    bool isStart;
    public GameObject doorStart;//从电梯启动，电梯尚未启动时的门
    public GameObject doorEnd;
    private float moveSpeed;//根据时间计算得到的移动速度
    private float rotateSpeed;
    /// <summary>
    /// Starts at STAY_START, the enum's first value, so the first MoveStart heads for the end pose
    /// whatever the current transform is.
    /// </summary>
    MOVE_STATE state;

    public override void Reset()
    {
        base.Reset();
        this.m_bEnable = false;
        isStart = false;
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);

        // Fourteen values from position 3: start position, start rotation, end position and end
        // rotation (three each), then the cost time and the delay. This order differs from
        // SGMonoMove, which has no rotations.
        int iIndex = 3;
        float x = Convert.ToSingle(args[iIndex++]);
        float y = Convert.ToSingle(args[iIndex++]);
        float z = Convert.ToSingle(args[iIndex++]);
        m_vecStartPos = new Vector3(x, y, z);
        x = Convert.ToSingle(args[iIndex++]);
        y = Convert.ToSingle(args[iIndex++]);
        z = Convert.ToSingle(args[iIndex++]);
        m_vecStartRot = new Vector3(x, y, z);

        x = Convert.ToSingle(args[iIndex++]);
        y = Convert.ToSingle(args[iIndex++]);
        z = Convert.ToSingle(args[iIndex++]);
        m_vecEndPos = new Vector3(x, y, z);
        x = Convert.ToSingle(args[iIndex++]);
        y = Convert.ToSingle(args[iIndex++]);
        z = Convert.ToSingle(args[iIndex++]);
        m_vecEndRot = new Vector3(x, y, z);

        m_fCostTime = Convert.ToSingle(args[iIndex++]);
        m_ftimedelay = Convert.ToSingle(args[iIndex++]);
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        //开始监听电梯是否到终点
        this.enabled = true;
        MoveStart();
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        m_cRole = args.TriggerRole;
        this.enabled = true;
        MoveStart();
        return true;
    }

    void CorrectPlayerPos()
    {
    }

    protected override void Start()
    {
        this.Reset();
        // Update stays off until an Excute overload turns it on, so a resting lift does nothing
        // per frame.
        this.enabled = false;
        // Door references left empty are looked up among children named DoorStart and DoorEnd. A
        // missing child leaves the door null, and the Active*Door calls then skip it.
        if (doorStart == null)
        {
            Transform trans = this.transform.Find("DoorStart");
            if (trans != null)
                doorStart = trans.gameObject;
        }
        if (doorEnd == null)
        {
            Transform trans = this.transform.Find("DoorEnd");
            if (trans != null)
                doorEnd = trans.gameObject;
        }
    }

    void ActiveStartDoor(bool active)
    {
        if (doorStart == null)
            return;
        doorStart.SetActive(active);
    }

    void ActiveEndDoor(bool active)
    {
        if (doorEnd == null)
            return;
        doorEnd.SetActive(active);
    }

    void Update()
    {
        if (!this.GetEnable())
        {
            return;
        }
        if (!this.m_bEnable)
        {
            return;
        }
        // Speeds were computed from the transform at the moment MoveStart ran, so the delay does
        // not change how long the trip takes.
        if (GameTime.time - this.m_fDelayStartTime < this.m_ftimedelay)
        {
            return;
        }

        switch (state)
        {
            case MOVE_STATE.MOVE_TO_END:
                // Arrival at the end pose deactivates only the end door and switches the component
                // off; the start door stays as MoveStart left it.
                if (MoveUpdate(m_vecEndPos, m_vecEndRot, moveSpeed, rotateSpeed) == false)
                {
                    state = MOVE_STATE.STAY_END;
                    ActiveEndDoor(false);
                    this.enabled = false;
                }
                break;
            case MOVE_STATE.MOVE_TO_START:
                if (MoveUpdate(m_vecStartPos, m_vecStartRot, moveSpeed, rotateSpeed) == false)
                {
                    state = MOVE_STATE.STAY_START;
                    ActiveStartDoor(false);
                    this.enabled = false;
                }
                break;
        }
        if (!isStart)
        {
            return;
        }
    }

    /// <summary>
    /// 电梯开始移动
    /// </summary>
    public void MoveStart()
    {
        // Only a resting state starts a trip. MOVE_TO_END or MOVE_TO_START falls to the default
        // case and returns, leaving the delay timer and the speeds unchanged.
        switch (state)
        {
            case MOVE_STATE.STAY_START:
                //移动到终点
                moveSpeed = CalculateMoveSpeed(transform.position, m_vecEndPos, m_fCostTime);
                rotateSpeed = CalculateRotateSpeed(transform.eulerAngles, m_vecEndRot, m_fCostTime);
                state = MOVE_STATE.MOVE_TO_END;
                // Both doors are activated whenever a trip begins.
                ActiveEndDoor(true);
                ActiveStartDoor(true);
                break;
            case MOVE_STATE.STAY_END:
                //移动到始点
                moveSpeed = CalculateMoveSpeed(transform.position, m_vecStartPos, m_fCostTime);
                rotateSpeed = CalculateRotateSpeed(transform.eulerAngles, m_vecStartRot, m_fCostTime);
                state = MOVE_STATE.MOVE_TO_START;
                ActiveEndDoor(true);
                ActiveStartDoor(true);
                break;
            default:
                //已经在移动，不接受指令
                return;
        }
        this.m_bEnable = true;
        this.m_fDelayStartTime = GameTime.time;
    }

    /// <summary>
    /// iTween移动
    /// </summary>
    /// <param name="targetPos">目标位置</param>
    /// <param name="targetElur">目标角度</param>
    /// <param name="time">运动时间</param>
    void MoveToPos(Vector3 targetPos, Vector3 targetElur, float time)
    {
        // The position and rotation tweens share the linear ease and the same duration, so they
        // finish together.
        Hashtable table = new Hashtable();
        table.Add("easetype", iTween.EaseType.linear);
        table.Add("position", targetPos);
        table.Add("time", time);
        iTween.MoveTo(gameObject, table);
        iTween.RotateTo(gameObject, iTween.Hash("easetype", iTween.EaseType.linear, "time", time, "rotation", targetElur));

    }
    /// <summary>
    /// 每帧移动
    /// </summary>
    /// <param name="targetPos">目标位置</param>
    /// <param name="targetElur">目标角度</param>
    /// <param name="moveSpeed">移动速度</param>
    /// <param name="rotateSpeed">旋转速度</param>
    /// <returns>是否移动结束</returns>
    bool MoveUpdate(Vector3 targetPos, Vector3 targetElur, float moveSpeed, float rotateSpeed)
    {
        //判断是否移动结束，设置最终结果
        if (transform.position == targetPos)
        {
            // Unity's Vector3 equality is approximate, and MoveTowards lands exactly on the target
            // once the remaining distance fits in one step, so arrival is detected here. The
            // rotation is snapped because it may still lag behind.
            transform.eulerAngles = targetElur;
            return false;
        }
        //移动到目标位置
        if (moveSpeed != 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos,
            moveSpeed * GameTime.deltaTime);
        }
        //移动到目标角度
        if (rotateSpeed != 0)
        {
            // A zero rotate speed skips this step, leaving any difference in angle to the snap on
            // arrival.
            Quaternion targetQuantion = Quaternion.Euler(targetElur);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetQuantion,
                rotateSpeed * GameTime.deltaTime);
        }
        // True means the lift has not arrived yet; Update treats false as arrival.
        return true;
    }

    /// <summary>
    /// 根据移动时间计算出移动速度
    /// </summary>
    /// <param name="sourcePos"></param>
    /// <param name="targetPos"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    float CalculateMoveSpeed(Vector3 sourcePos, Vector3 targetPos, float time)
    {
        // A cost time of 0 makes this division infinite for any nonzero distance, so MoveTowards
        // reaches the target in one frame.
        float distance = Vector3.Distance(sourcePos, targetPos);
        return distance / time;
    }
    /// <summary>
    /// 根据移动时间计算出旋转速度
    /// </summary>
    /// <param name="sourceElur"></param>
    /// <param name="targetElur"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    float CalculateRotateSpeed(Vector3 sourceElur, Vector3 targetElur, float time)
    {
        Quaternion sourceQuan = Quaternion.Euler(sourceElur);
        Quaternion targetQuan = Quaternion.Euler(targetElur);
        // Quaternion.Angle gives the shortest angle between the two orientations in degrees, so
        // Euler inputs such as 0 and 360 give 0.
        float angle = Quaternion.Angle(sourceQuan, targetQuan);
        return angle / time;
    }
}
