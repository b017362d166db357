/*
 * Plain data for one attack. AtkPhyEffect holds a typed physical effect with a vector, a float and
 * a game object, whose meaning depends on APEType. AttackInfo holds the damage and its type, that
 * effect, whether the attack can be defended, the attacking object, a target effect name and a
 * list of buff ids. Each class fills its fields in a single setter call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtkPhyEffect
{
    //  玩家对怪物的物理效果
    public APEType apetType;
    public Vector3 vecValue1;
    public float floatValue1;
    public GameObject gameObj1;
    public RoleChildType childType;

    public void SetAtkPhyEffect(APEType type, Vector3 vec, float f, GameObject go1, RoleChildType roleChildType)
    {
        apetType = type;
        vecValue1 = vec;
        floatValue1 = f;
        gameObj1 = go1;
        childType = roleChildType;
    }
}

public class AttackInfo
{
    //  伤害
    public float _damage;
    //  类型
    public DamageType _damageType;
    //  玩家对怪物的物理效果
    public AtkPhyEffect _phyEffect;
    public bool _bCanDef;
    public GameObject _atkGO;
    public string _targetEffect;
    /// <summary>
    /// Starts empty for every instance, and SetAtkInfo never touches it, so buffs already in the
    /// list survive a later SetAtkInfo call.
    /// </summary>
    public List<long> _buffList = new List<long>();

    public void SetAtkInfo(float dmg, DamageType dmgType, AtkPhyEffect atkPhyEff, bool bDef, GameObject playerGo, string targetEff)
    {
        _damage = dmg;
        _damageType = dmgType;
        _phyEffect = atkPhyEff;
        _bCanDef = bDef;
        _atkGO = playerGo;
        _targetEffect = targetEff;
    }
}
