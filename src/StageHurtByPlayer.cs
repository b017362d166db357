/*
 * Turns an object into a breakable target that counts hits from attacks. HurtStageByPlayer sits on
 * the hittable object and forwards each FightInfo to its parent StageHurtByPlayer, which Reset
 * wires up along with the collider and two one-shot sounds. Excute activates or deactivates the
 * target. While it is active, Hurt plays the hit effect and counts the hit or its damage. It then
 * either drops souls, plays the hurt sound and fires events, or ends the target with a final soul
 * drop, a sound and OnEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class HurtStageByPlayer : HurtGameObject
{
    public StageHurtByPlayer m_Parent;
    public override int GetOwnerID()
    {
        return GetInstanceID();
    }
    public override void Hurt(FightInfo info)
    {
        // Hits on an unlinked component are dropped; Reset sets the link.
        if (m_Parent != null)
        {
            m_Parent.Hurt(info);
        }
    }
}

[AddComponentMenu("关卡2/受伤/一般")]
public class StageHurtByPlayer : StageState
{
    public enum DieType { Times, Life}
    /// <summary>
    /// 死亡类型
    /// </summary>
    public DieType m_DieType;
    /// <summary>
    /// 最大伤害量
    /// </summary>
    public float m_MaxHurtLife = 10;
    /// <summary>
    /// 伤害次数
    /// </summary>
    public int m_MaxHurtTimes = 10;
    /// <summary>
    /// 受伤特效
    /// </summary>
    public int[] m_HurtEffectID;

    public int[] m_DieEffectID;
    /// <summary>
    /// 指定灵魂类型
    /// </summary>
    public SoulEffect.GET_VALUE_TYPE m_SoulType;
    /// <summary>
    /// 伤害生魂数量
    /// </summary>
    public int m_HurtSoulNum;
    /// <summary>
    /// 死亡生魂数量
    /// </summary>
    public int m_DieSoulNum;
    /// <summary>
    /// 受伤声音
    /// </summary>
    public int m_AudioHurtA = 185;
    /// <summary>
    /// 结束声音
    /// </summary>
    public int m_AudioEndIDA = 300007;
    /// <summary>
    /// 挂伤害脚本物体
    /// </summary>
    public GameObject m_HurtStageByPlayer;
    
    private int m_HurtTimes;
    private float m_HurtLife;

    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateEnd = 2;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageGateTriggerArgsCombine[] OnHurt;

    public StageGateTriggerArgsCombineArray[] OnHurtQueue;


    private StageBevAudioAttach m_BevAudioEnd;
    private StageBevAudioAttach m_BevAudioHurt;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/受伤/");
    }
    public override string GetTitle()
    {
        return "一般";
    }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        return dict;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        if (args.State == StateActive)
        {
            if (m_State != StateActive)
            {
                m_State = StateActive;
                // 启动碰撞盒子
                collider.enabled = true;

                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StateDisactive)
        {
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        if (m_HurtStageByPlayer == null)
        {
            // Defaults the hittable object to this one, in which case both components share one
            // collider.
            m_HurtStageByPlayer = gameObject;
        }

        HurtStageByPlayer hur = m_HurtStageByPlayer.GetComponent(typeof(HurtStageByPlayer)) as HurtStageByPlayer;

        if (hur == null)
        {
            hur = m_HurtStageByPlayer.AddComponent(typeof(HurtStageByPlayer)) as HurtStageByPlayer;
        }
        hur.m_Parent = this;

        if (hur.collider == null)
        {
            hur.gameObject.AddComponent(typeof(BoxCollider));
        }
        // Forced solid rather than trigger, even if an existing collider was a trigger.
        hur.collider.isTrigger = false;
        // Counters restart on every Reset, so the target can be broken again.
        m_HurtTimes = 0;
        m_HurtLife = 0;


        StageBevAudioAttach.tagStageAudio aud = new StageBevAudioAttach.tagStageAudio();
        aud.m_Loop = false;
        aud.m_SoundId = m_AudioEndIDA;
        aud.m_Target = this.transform;
        aud.m_MaxDistance = 100;
        m_BevAudioEnd = new StageBevAudioAttach(aud);

        StageBevAudioAttach.tagStageAudio aud1 = new StageBevAudioAttach.tagStageAudio();
        aud1.m_Loop = false;
        aud1.m_SoundId = m_AudioHurtA;
        aud1.m_Target = this.transform;
        aud1.m_MaxDistance = 100;
        m_BevAudioHurt = new StageBevAudioAttach(aud1);
    }

    void To(int state)
    {
        if (state == StateEnd)
        {
            m_State = StateEnd;
            SoulEffect.Create(m_SoulType, m_HurtStageByPlayer.transform.position, m_DieSoulNum);
            // Disables this object's collider, which is the hittable one only when
            // m_HurtStageByPlayer is this object. Either way, further calls to Hurt are blocked by
            // StateEnd.
            collider.enabled = false;
            m_BevAudioEnd.ChangeBev(StageBevAudioAttach.BevType.Play);
            StageExParam.ExParam(OnEnd);
        }

    }

    public void Hurt(FightInfo info)
    {
        if (m_State != StateActive)
        {
            return;
        }
        // Hit effects come from the player's fight module whoever dealt the hit.
        ModFight m_FightModul = Player.Instance.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;

        m_FightModul.CreatHurtEffect(info);


        // Counted in both modes because it also indexes OnHurtQueue.
        m_HurtTimes++;

        if (m_DieType == DieType.Times)
        {
            // With m_MaxHurtTimes at 3, hits one and two drop souls and fire events, and hit three
            // ends the target instead.
            if (m_HurtTimes >= m_MaxHurtTimes)
            {
                To(StateEnd);
                return;
            }
        }
        else if (m_DieType == DieType.Life)
        {
            if (info._calculatedDamage > 0)
            {
                m_HurtLife += info._calculatedDamage;
            }


            if (info._damage > 0)
            {
                m_HurtLife += info._calculatedDamage;
            }
            // Life mode ends once the accumulated m_HurtLife reaches m_MaxHurtLife; the ending hit
            // skips the hurt feedback below.
            if (m_HurtLife >= m_MaxHurtLife)
            {
                To(StateEnd);
                return;
            }
        }

        SoulEffect.Create(m_SoulType, m_HurtStageByPlayer.transform.position, m_HurtSoulNum);
        m_BevAudioHurt.ChangeBev(StageBevAudioAttach.BevType.Play);
        StageExParam.ExParam(OnHurt);

        // The nth hit fires entry n-1 of OnHurtQueue, so hit two fires index 1; hits beyond the
        // array fire nothing from it.
        if (m_HurtTimes <= OnHurtQueue.Length)
        {
            StageExParam.ExParam(OnHurtQueue[m_HurtTimes - 1].Value);
        }
    }
}
