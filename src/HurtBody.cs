/*
 * Breakable prop: hits on it or on its child HurtParts subtract damage from Life, and at zero or
 * below it is destroyed and DieEffect is spawned in its place.
 */
using UnityEngine;

public class HurtBody : HurtGameObject
{
    public float Life;
    public int MaxHurtTimes;
    public int MaterialType;

    public int DieEffect;
    bool dead;

    void Start()
    {
        HurtPart[] parts = GetComponentsInChildren<HurtPart>();
        if (parts != null)
        {
            foreach (HurtPart p in parts)
                p.body = this;
        }
    }

    public override int GetBodyMaterialType()
    {
        return MaterialType;
    }

    public override int GetOwnerID()
    {
        return gameObject.GetInstanceID();
    }

    public override void Hurt(FightInfo info)
    {
        // A weapon's harm is its calculated attack, a skill's a negative _damage (as ModFight counts
        // them): Life 10 hit three times for 4 dies on the third hit, at -2.
        Life -= info._calculatedDamage - info._damage;
        MaxHurtTimes--;
        if (Life <= 0f)
        {
            Die();
        }
    }

    void Die()
    {
        if (dead)
            return;
        dead = true;
        GameObject.Destroy(gameObject);
        // Destroy takes effect at the end of the frame, so transform can still be read here.
        SingletonMono<EffectManager>.GetInstance().AddEffect(DieEffect, transform.position,Vector3.zero, transform.position, transform.rotation, null, false);
    }
}
