/*
 * Fires balls on a fixed interval while active. Each tick instantiates m_AttackObj, moves it from
 * m_SpawnPos to m_MoveTo over m_BallMoveTime, and destroys it on arrival. Each ball carries a
 * trigger collider that sends StateAttack back to this object when something enters it, and Excute
 * answers that command by firing OnAttack. The interval timer is built and started in OnEnable,
 * but Update ticks it only while the state is active, so deactivating stops new balls.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/刷怪/连续攻击球")]
public class StageSpawnAttackBallInterval : StageState
{
    #region enum
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    /// <summary>
    /// Not offered in GetCmds; each spawned ball's trigger sends it back to this object.
    /// </summary>
    protected const int StateAttack = 2;

    public override string GetGroup(string str) { return base.GetGroup("关卡2/刷怪/"); }
    public override string GetTitle() { return "连续攻击球"; }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string,int>();
        dict.Add("激活连续攻击球",StateActive);
        dict.Add("隐藏连续攻击球",StateDisactive);
        return dict;
    }
    #endregion

    #region param
    public GameObject m_AttackObj;
    public StageGateTriggerArgsCombine[] OnAttack;
    /// <summary>
    /// Recreated on every enable from m_IntervalTime, so a changed interval takes effect on the
    /// next enable.
    /// </summary>
    StageBevInterval m_BevInterval;
    public Vector3 m_SpawnPos;
    public Vector3 m_MoveTo;
    public Vector3 m_SpawnRot;
    public float m_IntervalTime = 1f;
    public float m_BallMoveTime = 1f;
    public bool m_DestroyOnTouch = false;
    #endregion

    void OnEnable()
    {
        m_BevInterval = new StageBevInterval(m_IntervalTime, OnTimer);
        m_BevInterval.ChangeBev(StageBevInterval.BevType.Start);
    }

    #region UntiyOverFunc
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if( args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
        }
        else if( args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
        }
        else if( args.State == StateAttack && m_State != StateAttack)
        {
            StageExParam.ExParam(OnAttack);
        }
        return true;
    }

    protected void Update()
    {
        if(m_State == StateActive)
        {
            m_BevInterval.Update();
        }
    }

    protected void OnTimer(float nowtime)//开始攻击
    {
        GameObject go = LoadMachine.InstantiateObject(m_AttackObj, m_SpawnPos, Quaternion.Euler(m_SpawnRot)) as GameObject; 
        if(go != null )
        {
            StageMoveTwoPoint twopoint = go.AddComponent<StageMoveTwoPoint>();
            twopoint.m_PosA = m_SpawnPos;
            twopoint.m_PosB = m_MoveTo;
            twopoint.m_AtoBTime = m_BallMoveTime;
            twopoint.m_Type = StageMoveTwoPoint.TYPE.TypeSelf;
            twopoint.m_Target = twopoint.transform;
            twopoint.m_IsLocal = false;
            // The mover was built in Awake from its defaults; it is rebuilt from these values.
            twopoint.Reset();
            // Reaching point B destroys the ball, so balls that hit nothing do not pile up in the
            // scene.
            twopoint.EventOnB += delegate()
            {
                Destroy(twopoint.gameObject);
            };
            twopoint.m_InitState = StageMoveTwoPoint.StateAtoB;
            StageTriggerCollider trigger = go.AddComponent<StageTriggerCollider>();
            trigger.OnEnters = new StageGateTriggerArgsCombine[]{new StageGateTriggerArgsCombine(this.gameObject, StageSpawnAttackBallInterval.StateAttack)};
            trigger.EventOnEnters+=delegate()
            {
                // With m_DestroyOnTouch false, the ball is left to finish its path after a
                // contact.
                if(m_DestroyOnTouch)
                {
                    Destroy(trigger.gameObject);
                }
            };
            // Unity raises trigger events only when one of the colliders has a Rigidbody. Gravity
            // is turned off so it does not pull the ball off the mover's path.
            if (twopoint.GetComponent<Rigidbody>() == null)
            {
                twopoint.gameObject.AddComponent<Rigidbody>().useGravity = false;
            }
        }
    }

    #endregion

}
