/*
 * Runs a magic-weapon attack that fires timed bullets. Init flattens each bullet entry's per-send
 * arrays into one list of shots and keeps the earliest one as the first shot. It also works out a
 * turn speed so the role can face the target by the time that first shot fires. Each Update runs
 * the base animation step first. It then fires every shot whose normalized time has been reached.
 * In BY_TIME rotation mode with a turn needed, it fires the first shot when rotateTarget.Update
 * returns false and times the rest from that moment. Bullets bound to the role are tracked so Quit
 * can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttackMagicWeapon : AttackUpdateBase
{
    /// <summary>
    /// One scheduled shot. time is a fraction of the animation length: it is compared with
    /// GetAniProgress and multiplied by GetAniTime. isSended stops the shot from firing twice.
    /// </summary>
    public class BuletSendData
    {
        public float time;
        public bool isSended;
        public AttackAnimationInfo.ComboInfoMagicWeapon.BulletData data;
        /// <summary>
        /// Effect ID spawned with the shot, used only when above zero. sendPos is an offset in the
        /// role's local space, and sendEuler is added to the role's euler angles.
        /// </summary>
        public int sendEffect;
        public Vector3 sendPos;
        public Vector3 sendEuler;
        public BuletSendData(float sendTime, AttackAnimationInfo.ComboInfoMagicWeapon.BulletData bulletData)
        {
            time = sendTime;
            data = bulletData;
            isSended = false;
        }
    }

    AttackAnimationInfo.ComboInfoMagicWeapon attackInfo;
    float rotateSpeed;
    /// <summary>
    /// Seconds counted since the first shot fired in BY_TIME mode. Reset, which base Init calls,
    /// sets it back to zero.
    /// </summary>
    float timeCountBullet = 0;
    
    /// <summary>
    /// Rebuilt on every Init, so all isSended flags start out false.
    /// </summary>
    List<BuletSendData> sendData = null;
    BuletSendData firstSendBullet = null;
    /// <summary>
    /// Harm objects parented to the role; Quit destroys them.
    /// </summary>
    List<GameObject> attachHarm = new List<GameObject>();
  
    /// <summary>
    /// 魔法武器的特殊处理
    /// </summary>
    public AttackMagicWeapon(Role role)
        : base(role)
    { }

    public AttackMagicWeapon()
    { }


    public override void Init(AttackAnimationInfo.ComboInfo info, Transform target, Vector3 dir, int effect)
    {
        base.Init(info, target, dir, effect);
        // The cast throws InvalidCastException if info is some other ComboInfo type.
        attackInfo = (AttackAnimationInfo.ComboInfoMagicWeapon)info;

        attachHarm.Clear();
        // Starting at float.MaxValue means the first send time found always wins. If no entry has
        // any send time, firstSendBullet is not assigned here.
        float minTime = float.MaxValue;
        sendData = new List<BuletSendData>();
        for (int i = 0; i < attackInfo.bulletData.Length; i++)
        {
            for (int n = 0; n < attackInfo.bulletData[i].SendTime.Length; n++)
            {
                 // SendTime, SendEffect, EffectPos and EffectEuler are parallel arrays indexed by
                 // n, so each must be at least as long as SendTime or indexing throws. All shots
                 // from one entry share that entry's BulletData.
                 BuletSendData bulletData= new BuletSendData(attackInfo.bulletData[i].SendTime[n], attackInfo.bulletData[i]);
                 bulletData.sendEffect = attackInfo.bulletData[i].SendEffect[n];
                 bulletData.sendPos = attackInfo.bulletData[i].EffectPos[n];
                 bulletData.sendEuler = attackInfo.bulletData[i].EffectEuler[n];
                sendData.Add(bulletData);
                // The earliest send time becomes the first shot. Example: times 0.3, 0.1,
                // 0.5 keep 0.1.
                if (attackInfo.bulletData[i].SendTime[n] < minTime)
                {
                    firstSendBullet = bulletData;
                    minTime = bulletData.time;
                }
            }

        }
        
        //计算攻击角度
        float time = GetBeforeSendTime();
        // Dropping y makes the angle below horizontal only.
        targetDir.y = 0;
        rotateSpeed = 0f;
        if (targetDir != Vector3.zero)
        {
            // The angle is in degrees, so rotateSpeed is degrees per second to finish turning by
            // the first shot. Example: 90° with the first shot at 0.25 of a 2 s animation gives
            // time 0.5 and a speed of 180°/s. A time of zero gives an infinite value under float
            // division.
            float angle = Vector3.Angle(targetDir,role.GetTrans().forward);
            // Angles up to 0.2° count as already facing the target.
            if (angle <= 0.2f)
            {
                rotateSpeed = 0f;
            }
            else
            {
                rotateSpeed = angle / time;
            }
        }

        // In BY_TIME mode the rotation window ends at the first shot. This replaces the
        // EndRotateTime that base Init derived from info.
        if (rotateTarget.RotateType == RotateToTarget.ROTATE_TYPE.BY_TIME)
        {
            rotateTarget.StartRotateTime = info.StartRotateTime * GetAniTime();
            rotateTarget.EndRotateTime = time;
        }
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (rotateTarget.RotateType == RotateToTarget.ROTATE_TYPE.BY_TIME)
        {
            // rotateSpeed only acts as a flag here: nonzero means a turn is needed.
            if (rotateSpeed != 0)
            {
                // CreatBullet ignores shots already sent, so later false results do not fire the
                // first shot again.
                if (!rotateTarget.Update())
                {
                    CreatBullet(firstSendBullet);
                }

                if (firstSendBullet.isSended == true)
                {
                    timeCountBullet += GameTime.deltaTime;
                    foreach (BuletSendData d in sendData)
                    {
                        // Offsets are measured from the first shot, in seconds. Example: first
                        // shot at 0.1, another at 0.3, animation 2 s, so the second fires 0.4 s
                        // after the first. The first shot's offset is 0 and it is already sent.
                        if (timeCountBullet >= (d.time - firstSendBullet.time) * GetAniTime())
                        {
                            CreatBullet(d);
                        }                
                    }
                }
            }
            else
            {
               // With no turn needed, shots follow animation progress, just as in the non-BY_TIME
               // branch.
               foreach (BuletSendData d in sendData)
                    {
                        if (play.GetAniProgress() >= d.time)
                        {
                            CreatBullet(d);
                        }                
                    }

            }
        }
        else
        {
            // Outside BY_TIME mode, rotation runs only while attacking and only when the window is
            // not empty.
            if (IsAttacking && attackInfo.EndRotateTime > attackInfo.StartRotateTime)
            {
                rotateTarget.Update();
            }

            foreach (BuletSendData d in sendData)
            {
                if (play.GetAniProgress() >= d.time)
                {
                    CreatBullet(d);
                }                
            }


        }

        
       


        return true;
    }


    public override void Reset()
    {
        base.Reset();
        timeCountBullet = 0f;

        
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// Seconds from the start of the animation to the first shot, or 0 when there is no first shot.
    /// </summary>
    public float GetBeforeSendTime()
    {
        if (firstSendBullet != null)
        {
            return firstSendBullet.time * GetAniTime();
        }
        else
        {
            return 0f;
        }
    }
    protected FightInfo CreatFightInfo(AttackAnimationInfo.ComboInfoMagicWeapon.BulletData info,int effect)
    {
        // The damage packet is built from the whole combo's attackInfo. The per-bullet data only
        // changes attackPoint: RelativeDirectionType 1 sets it to zero, otherwise it stays at the
        // role's position.
        FightInfo fightInfo = CreatBaseFightInfo(attackInfo,effect);
        if (info.RelativeDirectionType == 1)
        {
            fightInfo.attackPoint = Vector3.zero;
        }

        return fightInfo;
    }

    /// <summary>
    /// The shot is marked as sent even when the inner call spawned nothing.
    /// </summary>
    protected void CreatBullet(BuletSendData data)
    {
        if (data.data == null)
        {
            return;
        }
        if (data.isSended)
        {
            return;
        }
        CreatBullet(data.data);

        if (data.sendEffect > 0)
        {
            // The effect is placed at sendPos in role space and rotated by the role's euler angles
            // plus sendEuler.
            Vector3 sendpos = role.GetTrans().TransformPoint(data.sendPos);
            Vector3 euler = role.GetTrans().eulerAngles + data.sendEuler;
            SingletonMono<EffectManager>.GetInstance().AddEffect(data.sendEffect, sendpos, sendpos, sendpos, Quaternion.Euler(euler), null, false);
        }
        data.isSended = true;
    }
    protected void CreatBullet(AttackAnimationInfo.ComboInfoMagicWeapon.BulletData data)
    {
        if (data == null)
        {
            return;
        }
        // A null result from the manager means no bullet and none of the setup below.
        HarmMonoBase monoBase = SingletonMono<HarmObjectManager>.GetInstance().CreadHarmObject(data.BulletID);

        if (monoBase == null)
        {
            return;
        }

        Vector3 sendpos = role.GetTrans().TransformPoint(data.SendPosition);
        Vector3 euler = role.GetTrans().eulerAngles + data.SendEuler;
        monoBase.transform.position = sendpos;
        monoBase.transform.eulerAngles = euler;
        // Only a positive speed gives a velocity, aimed along the spawned forward, which already
        // includes SendEuler.
        if (data.BulletSpeed > 0)
        {
            RigidbodyMove.RigidbodyMoveBySpeed(monoBase.gameObject, monoBase.transform.forward * data.BulletSpeed, false);
        }
        // figureID is the effect value passed to Init.
        FightInfo fightInfo = CreatFightInfo(data,figureID);

        monoBase.SetHarmInfo(fightInfo);
        // Bound bullets follow the role as its children and are recorded for Quit.
        if (data.IsBindSender)
        {
            monoBase.transform.parent = role.GetTrans();

            attachHarm.Add(monoBase.gameObject);
        }
        // Bullets that are not strong attacks are marked IsOnceHarm.
        monoBase.IsOnceHarm = !data.IsStrongAttack;

        // The extra harm uses the role as its source and AdditionalHarm as its precomputed damage.
        if (data.AdditionalHarmID > 0)
        {
            FightInfo harmInfo = new FightInfo();
            harmInfo._role = role;
            harmInfo._calculatedDamage = data.AdditionalHarm;
            monoBase.AdditionalHarm = new HarmMonoBase.AdditionalHarmInfo(data.AdditionalHarmID, harmInfo);
        }
      
    }

    public override void Quit()
    {
        base.Quit();

        if (attachHarm.Count > 0)
        {
            for (int i = 0; i < attachHarm.Count; i++)
            {
                // The null check skips objects already destroyed elsewhere. The list is cleared
                // afterwards either way.
                if (attachHarm[i] != null)
                {
                    GameObject.Destroy(attachHarm[i]);
                }
                
            }
        }
        attachHarm.Clear();
    }

}
