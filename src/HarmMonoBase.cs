/*
 * A harm object made from the harm table (HarmObjectManager.CreadHarmObject): a bullet or blast
 * that hurts the HurtGameObjects its collider touches with the FightInfo given by SetHarmInfo.
 * The attacker itself and roles of its own side are not hurt. A once-harm ends at its first hit;
 * otherwise it hurts each target once and ends after harmData.maxHitCount hits or its life time.
 * Where it hits it spawns the harm effect; where it ends, the die effect, and its AdditionalHarm
 * (a second harm object, e.g. an explosion) is created there with its own FightInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarmMonoBase : MonoBehaviour
{
    public class AdditionalHarmInfo
    {
        public int HarmID;
        public FightInfo Info;

        public AdditionalHarmInfo(int harmID, FightInfo info)
        {
            HarmID = harmID;
            Info = info;
        }
    }

    public HarmMonoData harmData;
    public bool IsOnceHarm = true;
    public AdditionalHarmInfo AdditionalHarm;

    /// <summary>
    /// Called after each hurt target.
    /// </summary>
    public HitAHurtGameobject OnHitHurt;

    private FightInfo fightInfo;
    private float timeCount;
    private int hitCount;
    private bool isDead;
    private HashSet<int> hurtOwners = new HashSet<int>();

    void Start()
    {
        if (collider != null)
        {
            collider.isTrigger = true;
        }
        if (harmData != null)
        {
            for (int i = 0; i < harmData.soundData.SoundID.Length; i++)
            {
                if (harmData.soundData.SoundID[i] > 0)
                {
                    SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, transform, harmData.soundData.SoundID[i], false);
                }
            }
        }
    }

    public void SetHarmInfo(FightInfo info)
    {
        fightInfo = info;
    }

    void Update()
    {
        if (isDead)
        {
            return;
        }
        timeCount += GameTime.deltaTime;
        if (harmData != null && harmData.lifeTime > 0 && timeCount >= harmData.lifeTime)
        {
            Die();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        TryHurt(other, new HitEventArgs(other, other.transform.position));
    }

    void OnCollisionEnter(Collision collision)
    {
        TryHurt(collision.collider, new HitEventArgs(collision.collider, transform.position));
    }

    private void TryHurt(Collider other, HitEventArgs e)
    {
        if (isDead || other == null || fightInfo == null)
        {
            return;
        }
        HurtGameObject hurt = other.GetComponent<HurtGameObject>();
        if (hurt == null || !CanHurt(hurt))
        {
            return;
        }
        int owner = hurt.GetOwnerID();
        if (hurtOwners.Contains(owner))
        {
            return;
        }
        hurtOwners.Add(owner);

        hurt.Hurt(fightInfo);
        if (harmData != null && harmData.harmEffectID > 0)
        {
            Vector3 pos = e.hitPoint;
            SingletonMono<EffectManager>.GetInstance().AddEffect(harmData.harmEffectID, pos, Vector3.zero, pos, transform.rotation, null, false);
        }
        if (OnHitHurt != null)
        {
            OnHitHurt(hurt, this, e);
        }

        hitCount++;
        if (IsOnceHarm || (harmData != null && harmData.maxHitCount > 0 && hitCount >= harmData.maxHitCount))
        {
            Die();
        }
    }

    private bool CanHurt(HurtGameObject hurt)
    {
        Role attacker = fightInfo._role;
        HurtRoleGameObject rolePart = hurt as HurtRoleGameObject;
        if (attacker == null || rolePart == null || rolePart.GetRole() == null)
        {
            return true;
        }
        Role target = rolePart.GetRole();
        if (target == attacker)
        {
            return false;
        }
        ModOrganization attackerOrg = attacker.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
        ModOrganization targetOrg = target.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
        if (attackerOrg == null || targetOrg == null)
        {
            return true;
        }
        return targetOrg.IsEnmity(attackerOrg);
    }

    public void Die()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        Vector3 pos = transform.position;
        if (harmData != null && harmData.dieEffectID > 0)
        {
            SingletonMono<EffectManager>.GetInstance().AddEffect(harmData.dieEffectID, pos, Vector3.zero, pos, transform.rotation, null, false);
        }
        if (AdditionalHarm != null)
        {
            HarmMonoBase additional = SingletonMono<HarmObjectManager>.GetInstance().CreadHarmObject(AdditionalHarm.HarmID);
            if (additional != null)
            {
                additional.transform.position = pos;
                additional.transform.rotation = transform.rotation;
                additional.IsOnceHarm = false;
                additional.SetHarmInfo(AdditionalHarm.Info);
            }
        }
        Destroy(gameObject);
    }
}
