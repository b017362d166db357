/*
 * Runs a player's charged attack. Entry looks up charge data for the current weapon and its adept
 * ambit, opens the weapon and resets counters. Each frame it keeps ModFight flagged as using the
 * weapon and counts toward the data's hold time. When the count is reached, it either fires the
 * gather skill at once (AutoFire) or marks strength full, swaps the charging effect for the
 * charged one, spawns a success effect and starts one screen shake. Exit and teardown both clear
 * the ModFight flags, delete the stored effect and stop the shake.
 */
using UnityEngine;

public class ControlStateGatherStrength : ControlStateBase
{
    enum State
    {
        READY = 0,
        GATHER = 2,
        FINISH = 3
    }
    /// <summary>
    /// time is the hold time taken from data.HoldeTime; timeCount is the GameTime seconds
    /// accumulated since entry.
    /// </summary>
    float time;
    float timeCount;
    ModFight modFight;
    /// <summary>
    /// When true, reaching full charge calls UseGatherSkill and returns false instead of moving to
    /// FINISH.
    /// </summary>
    public bool AutoFire;
    PlayRoleAnimationOnce play;
    GatherStengthData.Data data;
    /// <summary>
    /// EffectManager id of the latest stay effect, where 0 means none. Each CreatEffectStay
    /// overwrites it, so only the most recent effect can be deleted.
    /// </summary>
    int effectInstance;
    State currentState;
    /// <summary>
    /// These flags make the charging effect and the screen shake each start only once per entry.
    /// </summary>
    bool startEffectCreat;
    bool shakeStarted;
    public ControlStateGatherStrength(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.GATHER_STRENGTH)
    {
        modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        play = new PlayRoleAnimationOnce();
        play.SetActor(role);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        modFight.IsUsingWeapon = true;
        switch(currentState)
        {
            // READY waits for the one-shot start animation to finish, then shows the charging
            // effect and loops the charge action.
            case State.READY:
                if(!play.Update())
                {
                    CreatEffectStay(data.EffectBefore);
                    m_cAnimation.PlayAnimation((ACTION_INDEX)data.ActionIndex, WrapMode.Loop);
                    currentState = State.GATHER;
                }
                break;
            case State.GATHER:
                // In GATHER the start animation keeps advancing while the charge is timed; its
                // result is ignored here.
                play.Update();
                if(!startEffectCreat)
                {
                    CreatEffectStay(data.EffectBefore);
                    startEffectCreat = true;
                }
                // timeCount is added after the switch, so the first frame compares 0. With
                // HoldeTime 1.0 and a steady deltaTime of 0.25, the counts seen are 0, 0.25, 0.5
                // and 0.75, and the fifth frame reaches 1.0 and completes the charge.
                if (timeCount >= time)
                {
                    if(AutoFire)
                    {
                        modFight.UseGatherSkill();
                        return false;
                    }
                    modFight.IsStrengthFull = true;
                    // The charging effect must be deleted before the charged effect overwrites
                    // effectInstance; otherwise its id would be lost and it could never be
                    // removed.
                    DeletaEffect();
                    CreatEffectStay(data.EffectAfter);
                    CreatEffectSuccess();
                    if(!shakeStarted)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(data.ShakeID);
                        shakeStarted = true;
                    }
                    currentState = State.FINISH;
                    m_cAnimation.PlayAnimation((ACTION_INDEX)data.ActionIndex, WrapMode.Loop);
                }
                else
                {
                    modFight.IsStrengthFull = false;
                }
                break;
            case State.FINISH:
                // FINISH only holds the full flag until the state is left.
                modFight.IsStrengthFull = true;
                break;

        }
        timeCount += GameTime.deltaTime;


        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        // Only players can charge. Any other role, a missing adept entry or missing charge data
        // makes OnEnter return false.
        if (m_cRole is Player)
        {
            Player player = (Player)m_cRole;
            // The weapon type's integer value is used both as the EquipCfgType for the adept
            // lookup and as the weapon key for GatherStengthData.
            int weaponID = (int)player.weaponManager.currentWeaponType;
            AdeptTalent.AdeptData ad = player.m_cAdeptSystem.GetAdeptData((EquipCfgType)weaponID);
            if (ad == null)
            {
                
                return false;
            }
            data = Singleton<GatherStengthData>.GetInstance().GetData(weaponID, ad.AmbitID);
            if(data == null)
            {
                
                return false;
            }
            time = data.HoldeTime;
            timeCount = 0;
            modFight.GatherSkillID = data.SkillID;
            modFight.IsStrengthFull = false;
            player.weaponManager.OpenWeapon();
            effectInstance = 0;
            play.AniINdex = data.ActionIndex_Start;
            // Entry starts in GATHER, so the start animation plays while the hold time is already
            // counting.
            currentState = State.GATHER;
            startEffectCreat = false;
            shakeStarted = false;
            play.Reset();
        }
        else
        {
            return false;
        }
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
        modFight.IsStrengthFull = false;
        modFight.IsUsingWeapon = false;
        DeletaEffect();
        CloseShake();
    }

    public override bool Destory()
    {
        base.Destory();
        modFight.IsStrengthFull = false;
        modFight.IsUsingWeapon = false;
        DeletaEffect();
        CloseShake();
        return true;
    }

    void CreatEffectStay(int id)
    {
        if (id <= 0)
            return;
        // EffectPos is a local offset that TransformPoint turns into a world position. The effect
        // is parented to RoleBody so it moves with the body.
        Vector3 effectPos = m_cRole.GetTrans().TransformPoint(data.EffectPos);
        effectInstance = SingletonMono<EffectManager>.GetInstance().AddEffect(id, effectPos, Vector3.zero, effectPos, m_cRole.GetTrans().rotation, m_cRole.roleGameObject.RoleBody, false);
    }

    void CreatEffectSuccess()
    {
        if (data.EffectSuccess <= 0)
            return;
        Vector3 effectPos = m_cRole.GetTrans().TransformPoint(data.EffectPos);
        // The success effect has no parent and its id is not kept, so this state never deletes it.
        SingletonMono<EffectManager>.GetInstance().AddEffect(data.EffectSuccess, effectPos, Vector3.zero, effectPos, m_cRole.GetTrans().rotation, null, false);
    }

    void DeletaEffect()
    {
        if (effectInstance <= 0)
            return;
        SingletonMono<EffectManager>.GetInstance().Delete(effectInstance);
    }

    void CloseShake()
    {
        // StopShock is sent only if this entry started the shake; OnEnter clears shakeStarted for
        // the next entry.
        if(shakeStarted)
        {
            SingletonMono<ScreenShockController>.GetInstance().StopShock(data.ShakeID);
        }
    }
}
