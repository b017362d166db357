/*
 * Tracks whether each listed object lies within a box area seen from above. It fires OnEnters and
 * EventOnEnters when an object moves in, and OnExits and EventOnExits when it moves out. Reset
 * turns m_Sample's collider bounds into an XZ rectangle and registers every target. Update
 * compares each target's own XZ bounds with that rectangle every frame and acts only on changes.
 * On entry the object is pulled to the rectangle's centre, either at once or, with MovePointStiff,
 * over time at m_PullSpeed, after which it is held there each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// 物体或者怪物进入触发区 
/// </summary>
[AddComponentMenu("关卡2/简单/物体进入方块区域触发")]
public class StageTriggerInRect : StageState
{ 
    #region enum
    public enum Type
    { 
        Object,
    }
    //这里是简易处理吸完东西有的动画的~~
    public enum TakeType
    {
        MovePoint,
        Nothing,
        MovePointStiff,
    }
    /// <summary>
    /// Per target, whether it was inside on the last check. Entries flip only on a change, so each
    /// crossing fires once.
    /// </summary>
    private Dictionary<GameObject, bool> m_Targets = new Dictionary<GameObject, bool>();

    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;

    public event Callback EventOnEnters;
    public event Callback EventOnExits;
    #endregion

    #region param
    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public Type m_Type = Type.Object;

    //实例赋值
    public List<GameObject> m_TargetObjects;

    //预制赋值 //m_Sample是个方块
    public Transform m_Sample;
    //x：左右，Y上下
    private Rect m_Rect;
    public TakeType m_TakeType = TakeType.MovePoint;
    private StageBevAudioAttach m_BevEnter;
    private Dictionary<GameObject, StageBevTranTwoPoint> m_TargetsBevMovePoint = new Dictionary<GameObject, StageBevTranTwoPoint>();

    /// <summary>
    /// Set once a stiff pull has finished; from then on Update pins the object to the centre each
    /// frame.
    /// </summary>
    private Dictionary<GameObject, bool> m_TargetsInto = new Dictionary<GameObject, bool>();

    public float m_PullSpeed = 10;

    #endregion


    /// <summary>
    /// Sound id that m_BevEnter plays on m_Sample when an object enters or a pull finishes.
    /// </summary>
    public int m_AudioEndpointIDA = 200004;

    #region UntiyOverFunc
    public override void Reset()
    {
        base.Reset();

        if (m_Sample.collider == null)
        {
            m_Sample.gameObject.AddComponent<BoxCollider>();
        }

        m_Rect = TransformUtility.GetXZFromBound(m_Sample.collider.bounds);

        if (m_Type == Type.Object)
        {
            // Each object must appear only once in m_TargetObjects, because Dictionary.Add throws
            // on a duplicate key.
            foreach (GameObject go in m_TargetObjects)
            {
                m_Targets.Add(go, false);
                m_TargetsBevMovePoint.Add(go, null);
                m_TargetsInto.Add(go, false);
            }
        }

        StageBevAudioAttach.tagStageAudio ts_Aduio = new StageBevAudioAttach.tagStageAudio();
        ts_Aduio.m_Loop = false;
        ts_Aduio.m_SoundId = m_AudioEndpointIDA;
        ts_Aduio.m_Target = m_Sample;
        m_BevEnter = new StageBevAudioAttach(ts_Aduio);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
            //不是restate他也会再触发
        else if (args.State == StateEnter)
        {
            // Iterates a copy because To writes into m_Targets, which would break an enumerator
            // over the original.
            Dictionary<GameObject, bool> fake = new Dictionary<GameObject, bool>(m_Targets);
            foreach (KeyValuePair<GameObject, bool> pair in fake)
            {
                if (pair.Key != null)
                {//这里是关键，因为movepointstiff这种类型执行太晚
                    // Snaps every target to the centre and runs the entry steps for each, whether
                    // or not it was already inside, so OnEnters fires once per target.
                    pair.Key.transform.position = new Vector3(m_Rect.center.x, pair.Key.transform.position.y, m_Rect.center.y);
                    To(StateEnter, pair.Key);
                }
            }
        }
        return true;
    }

    private void To(int state, GameObject obj)
    {
        if (state == StateEnter)
        {
            m_Targets[obj] = true;
            if (m_TakeType == TakeType.MovePoint)
            {
                m_BevEnter.ChangeBev(StageBevAudioAttach.BevType.Play);
                obj.transform.position = new Vector3(m_Rect.center.x, obj.transform.position.y, m_Rect.center.y);
            }
            else if (m_TakeType == TakeType.MovePointStiff)
            {
                Vector3 start = Singleton<StageManagerRot>.GetInstance().GetPos(obj.transform, false).value;
                Vector3 end = new Vector3(m_Rect.center.x, obj.transform.position.y, m_Rect.center.y);
                float time = StageMoveTo.CalculateMoveTime(start,end,m_PullSpeed);
                // The pull duration comes from the distance and m_PullSpeed via
                // StageMoveTo.CalculateMoveTime, and the tween changes only position.
                m_TargetsBevMovePoint[obj] = new StageBevTranTwoPoint(obj.transform, false,
                    StageBevTranTwoPoint.MoveType.AtoB, StageBevTranTwoPoint.TranType.Pos, time, time, start, Vector3.zero, end, Vector3.zero, 0.0f);
            }
            m_State = StateEnter;
            StageExParam.ExParam(OnEnters, Player.Instance);
            EventUtility.SafeDo(EventOnEnters);
        }
        else if (state == StateExit)
        {
            m_State = StateExit;
            m_Targets[obj] = false;
            m_TargetsBevMovePoint[obj] = null;
            StageExParam.ExParam(OnExits, Player.Instance);
            EventUtility.SafeDo(EventOnExits);
        }
    }
    //这里挺耗
    public void Update()
    {

        if (m_State == StateActive || m_State == StateEnter || m_State == StateExit)
        {
            Dictionary<GameObject, bool> fake = new Dictionary<GameObject, bool>(m_Targets);
            foreach (KeyValuePair<GameObject, bool> pair in fake)
            {
                // Targets without a collider are never checked, since their collider bounds are
                // what is compared.
                if (pair.Key != null && pair.Key.collider != null)
                {
                    if (TransformUtility.IsRectInRect(TransformUtility.GetXZFromBound(pair.Key.collider.bounds), m_Rect))
                    {
                        if (!m_Targets[pair.Key])
                        {
                            To(StateEnter, pair.Key);
                        }
                    }
                    else
                    {
                        if (m_Targets[pair.Key])
                        {
                            To(StateExit, pair.Key);
                        }
                    }
                }

            }
        }
        // Runs in every state, so a pull already in progress finishes even after the trigger is
        // deactivated.
        if (m_TakeType == TakeType.MovePointStiff)
        {
            Dictionary<GameObject, StageBevTranTwoPoint> fake = new Dictionary<GameObject, StageBevTranTwoPoint>(m_TargetsBevMovePoint);
            foreach (GameObject key in fake.Keys)
            {
                // A tween whose Update returns false has finished. The entry sound plays and the
                // slot is cleared so that it plays only once.
                if (fake[key] != null && !fake[key].Update())
                {
                    m_BevEnter.ChangeBev(StageBevAudioAttach.BevType.Play);
                    m_TargetsInto[key] = true;
                    m_TargetsBevMovePoint[key] = null;
                }
                
                //防止不再update
                if(m_TargetsInto[key] && key != null)
                {
                    key.transform.position = new Vector3(m_Rect.center.x, key.transform.position.y, m_Rect.center.y);
                }
            }
        }
    }
    #endregion
}
