/*
 * Provides the shared base for attack behaviours. SetActor must run first, because it looks up the
 * modules and creates the time line and rotateTarget. Init binds a ComboInfo to the animation
 * player and schedules invincibility, screen-shake and time-scale events on the animation. It then
 * configures rotateTarget with times scaled by animation length and ends by calling Reset. Update
 * advances the time line and animation and adds to timeCount each frame the animation is still
 * running. It sets IsAttacking only before the last leftTime seconds. CreatBaseFightInfo builds
 * the damage packet, and CreatAttackBev maps type 0 and 1 to the two weapon behaviours.
 */
using UnityEngine;

public class AttackUpdateBase : RoleBev
{
    protected PlayRoleAnimationOnce play = new PlayRoleAnimationOnce();

    protected ModAnimation modAni;
    protected ModFight modFight;

    protected TimeLineEvent timeEvent;

    protected Transform targetTrans;

    protected Vector3 targetDir;

    /// <summary>
    /// Added to only after a successful play.Update, and set back to zero in Reset.
    /// </summary>
    protected float timeCount;//攻击动作整个过程的时间

    protected FightInfo fightInfo;

    public bool IsAttacking { get; protected set; }

    protected RotateToTarget rotateTarget;

    AttackAnimationInfo.ComboInfo comboInfo;
    ModAttribute modAtt;

    protected int figureID;

    /// <summary>
    /// Trailing seconds taken from CloseAttackTime; IsAttacking is false inside them.
    /// </summary>
    protected float leftTime;
    public AttackUpdateBase(Role theRole)
    {
        SetActor(theRole);
    }
    public AttackUpdateBase()
    { }
    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        modAni = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        modAtt = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

        timeEvent = new TimeLineEvent();

        rotateTarget = new RotateToTarget(theRole.GetTrans(),null);

        play.SetActor(theRole);
        play.ResetPlay = true;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        timeEvent.Update();

        // Example: a 1.5 s animation with leftTime 0.3 is attacking while timeCount ≤ 1.2.
        // timeCount is added to after this check, so it lags one frame.
        if (timeCount <= GetAniTime() - leftTime)
        {
            IsAttacking = true;
        }
        else
        {
            IsAttacking = false;
        }

        // Once the animation ends, IsAttacking is forced false whatever the time, and timeCount
        // stops growing.
        if (!play.Update())
        {
            IsAttacking = false;
            return false;
        }

        

        timeCount += GameTime.deltaTime;

        return true;
    }

    protected void OpenStrong()
    { 
        modFight.SetStrong(true);
    }

    protected void CloseStrong()
    {

        modFight.SetStrong(false);
    }

    /// <summary>
    /// Animation length minus the trailing non-attacking seconds.
    /// </summary>
    public float GetAttackTime()
    {
        return play.AniLength-leftTime;
    }


    public float GetAniTime()
    {
        return play.AniLength;
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// 正常退出
    /// </summary>
    public override void Quit()
    {
        base.Quit();
       
        // Matches the condition Init uses to schedule OpenStrong, so an early exit still clears
        // the strong state.
        if (comboInfo != null && comboInfo.MaxWuDi > 0f && comboInfo.MinWuDi < comboInfo.MaxWuDi)
        {
            CloseStrong();
        }

        play.Quit();
    }

    public override void Reset()
    {
        base.Reset();
        timeEvent.Reset();
        timeCount = 0f;
        play.Reset();
        rotateTarget.Reset();

        IsAttacking = false;
    }


    protected void StartShock()
    {
        SingletonMono<ScreenShockController>.GetInstance().Shock(comboInfo.AniShakeID);
    }

    protected void StartTimeSlow()
    {
        SingletonMono<BulletTimeController>.GetInstance().ChangeTimeScale(comboInfo.TimeChange);
    }

    public virtual void Init(AttackAnimationInfo.ComboInfo info, Transform target,Vector3 dir, int effect)
    {
        comboInfo = info;
        SetDir(target, dir);
        leftTime = info.CloseAttackTime;

        play.AniINdex = info.id;
        play.ClearEvent();
        rotateTarget.SetTarget(target);
        rotateTarget.Direction = targetDir;
        figureID = effect;
        
        timeEvent.ClearEvent();
        timeEvent.SetValue(GetAniTime(), null, null);
        // The invincibility window is scheduled only when MaxWuDi is positive and comes after
        // MinWuDi. These times go to AddEvent unscaled, unlike the rotation times below.
        if (info.MaxWuDi > 0f && info.MinWuDi < info.MaxWuDi)
        {
            play.AddEvent(new Callback(OpenStrong), info.MinWuDi);
            play.AddEvent(new Callback(CloseStrong), info.MaxWuDi);
        }

        if (info.AniShakeID > 0)
        {
            float  shakeTime = info.shakeStartTime;
            play.AddEvent(new Callback(StartShock), shakeTime);
        }

        if (info.TimeChange > 0)
        {
            float timeChangeStart = info.TimeChangeStart;
            play.AddEvent(new Callback(StartTimeSlow), timeChangeStart);
        }
        rotateTarget.RotateSpeed = info.RotateSpeed;
        rotateTarget.FollowType = (RotateToTarget.ROTATE_FOLLOW_TYPE)info.FollowType;
        rotateTarget.RotateType = (RotateToTarget.ROTATE_TYPE)info.RotateType;
        // Fractions times length give seconds. Example: 0.2 of a 2 s animation is 0.4 s.
        rotateTarget.StartRotateTime = info.StartRotateTime * GetAniTime();
        rotateTarget.EndRotateTime = info.EndRotateTime * GetAniTime();

        // Reset runs last, after all events are scheduled. It is virtual, so derived Resets also
        // run here.
        Reset();

    }


    protected FightInfo CreatBaseFightInfo(AttackAnimationInfo.ComboInfo info,int effect)
    {
        FightInfo fightInfo = new FightInfo();
        fightInfo._role = role;
        fightInfo._damage = 0f;
        fightInfo._figureEnergy = info.EnergyGet;
        fightInfo._weaponType = (int)role.GetWeaponIdx();
        fightInfo.hurtBev = info.AttackID;
        fightInfo.attackPoint = role.GetTrans().position;
        fightInfo.timeScaleID = info.TimeScaleID;
        fightInfo.screenShakeID = info.AttackShakeID;
        // VForce goes on y and HForce on z.
        fightInfo.attackForce = new Vector3(0, info.VForce, info.HForce);
        fightInfo.figureID = effect;
        // AttackValue is an added fraction: 0.5 gives a harmScale of 1.5.
        fightInfo.harmScale = info.AttackValue + 1f;
        fightInfo.weaponMateriaType = info.WeaponMaterial;

        // Runs after every field is filled, since GetAttackValue receives the whole packet.
        fightInfo._calculatedDamage = modAtt.PhyAttackMan.GetAttackValue(fightInfo);


        return fightInfo;
    }

    protected void SetDir(Transform target,Vector3 dir)
    {
        targetTrans = target;
        targetDir = dir;
        // A target transform overrides dir with the unnormalized vector from the role to the
        // target, keeping y.
        if (targetTrans != null)
        {
            targetDir = target.position - role.GetTrans().position;
        }
    }

    /// <summary>
    /// Any other type returns null, and callers must check for it.
    /// </summary>
    public static AttackUpdateBase CreatAttackBev(int type)
    {
        switch (type)
        {
            case 0:
                return new AttackNormalWeapon();
            case 1:
                return new AttackMagicWeapon();
            default:
                break;
        }

        return null;
        
    }

    /// <summary>
    /// 在时间轴中可以被中断
    /// </summary>
    /// <returns></returns>
    public bool IsCanBeIgnore()
    {
        // Compares seconds elapsed with StartIgnorTime, so Init must have set comboInfo first.
        if (timeCount >= comboInfo.StartIgnorTime)
        {
            return true;
        }

        return false;
    }

}
