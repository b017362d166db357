/*
 * Runs a melee attack that drives the role's attack collider. Init builds one FightInfo from the
 * sword combo data. For each extra attack window on the animation node, it schedules collider-open
 * and collider-close events at that window's start and end times. Update adds rotation toward the
 * target during the attack. Quit and Destroy close the collider so an interrupted window does not
 * leave it open. A negative ColliderPart1 turns collider handling off; all three parts zero means
 * the whole collider, otherwise the listed parts.
 */
using UnityEngine;

public class AttackNormalWeapon : AttackUpdateBase
{
    ModColliderProperty modAttackCollider;
    AttackAnimationInfo.ComboInfoSwordWeapon attackInfo;

    public AttackNormalWeapon(Role role)
        : base(role)
    {
        SetActor(role);
    }
    public AttackNormalWeapon()
    { }

    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);

        // The cast throws if the module is of another type. Instances made through CreatAttackBev
        // use the parameterless constructor, so this field is set only when SetActor is called.
        modAttackCollider = (ModColliderProperty)role.GetModule(MODULE_TYPE.MT_COLLIDER);
    }

    public override void Init(AttackAnimationInfo.ComboInfo info, Transform target, Vector3 dir, int effect)
    {
        base.Init(info, target, dir, effect);
        attackInfo = (AttackAnimationInfo.ComboInfoSwordWeapon)info;

        //计算伤害
        fightInfo = CreatFightInfo(attackInfo, effect);
        // With no node, no collider windows are scheduled. Each AtkExAniInfo adds its own
        // open/close pair, so several windows open and close the collider several times.
        AniInfo.AniInfoNode node = play.AniInfoNode;
        if (node != null)
        {
            foreach (AniInfo.AtkExAniInfo extraInfo in node.AniAtkExInfoList)
            {
                float startHarmtime = extraInfo.StartTime;
                float endHarmTime = extraInfo.EndTime;
                play.AddEvent(new Callback(OpenHarmCollider), startHarmtime, false);
                play.AddEvent(new Callback(CloseHarmCollider), endHarmTime, false);
            }
        }

      
    }

    public override void Quit()
    {
        base.Quit();
        CloseHarmCollider();

    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (IsAttacking && attackInfo.EndRotateTime > attackInfo.StartRotateTime)
        {
            rotateTarget.Update();
        }
        return true;
    }

    public override void Reset()
    {
        base.Reset();

    }

    public override void Destroy()
    {
        base.Destroy();
        CloseHarmCollider();
    }


    protected FightInfo CreatFightInfo(AttackAnimationInfo.ComboInfoSwordWeapon info,int effect)
    {
        FightInfo fightInfo = CreatBaseFightInfo(info, effect);
        return fightInfo;
    }
    void OpenHarmCollider()
    {
        // A negative first part means this attack uses no collider.
        if (attackInfo.ColliderPart1 < 0)
        {
            return;
        }

        // Start without parts, paired with StopAll in close; Start with the three parts, paired
        // with Stop.
        if (attackInfo.ColliderPart1 == 0 && attackInfo.ColliderPart2 == 0 && attackInfo.ColliderPart3 == 0)
        {
            modAttackCollider.Start(fightInfo);
        }
        else
        {
            modAttackCollider.Start(fightInfo,new int[]{attackInfo.ColliderPart1,attackInfo.ColliderPart2,attackInfo.ColliderPart3});
        }

    }
    void CloseHarmCollider()
    {
        if (attackInfo.ColliderPart1 < 0)
        {
            return;
        }

        if (attackInfo.ColliderPart1 == 0 && attackInfo.ColliderPart2 == 0 && attackInfo.ColliderPart3 == 0)
        {
            modAttackCollider.StopAll();
        }
        else
        {
            modAttackCollider.Stop();
        }

    }
}
