/*
 * Base harm behaviour holding the fight info to apply, a callback chain and the current targets
 * keyed by owner ID. Targets are replaced with SetTarget or changed one at a time. Each frame
 * Update checks the base result, the fight info and the target count, then calls the DoHarm hook,
 * which subclasses override to decide when DoHurt applies damage. StartHarm and StopHarm switch
 * the inherited Enable flag, and CreatHarmUpdate picks the subclass for a frequency type.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarmUpdateBase : UpdateBevBase
{
    protected FightInfo fightInfo;
    protected DoHurt hurtCall;
    /// <summary>
    /// Holds at most one target per owner ID; in SetTarget and AddTarget the first object seen for
    /// an ID wins.
    /// </summary>
    protected Dictionary<int, HurtGameObject> hurtTarget = new Dictionary<int, HurtGameObject>();

    public void AddHurtCall(DoHurt call)
    {
        hurtCall += call;
    }

    public void SetHurtCall(DoHurt call)
    {
        // Replaces every callback already added, unlike AddHurtCall.
        hurtCall = call;
    }

    public void RemoveHurtCall(DoHurt call)
    {
        hurtCall -= call;
    }

    public virtual void SetTarget(HurtGameObject[] hurtGameObjects)
    {
        hurtTarget.Clear();
        if (hurtGameObjects == null || hurtGameObjects.Length == 0)
        {
            return;
        }

        foreach (var t in hurtGameObjects)
        {
            if (t != null && hurtTarget.ContainsKey(t.GetOwnerID()) == false)
            {
                hurtTarget.Add(t.GetOwnerID(), t);
            }
        }
    }

    public virtual bool AddTarget(HurtGameObject target)
    {
        if (target == null)
        {
            return false;
        }

        if (hurtTarget.ContainsKey(target.GetOwnerID()))
        {
            return false;
        }
        hurtTarget.Add(target.GetOwnerID(), target);
        return true;
    }

    public virtual bool RemoveTarget(HurtGameObject target)
    {
        if (target == null)
        {
            return false;
        }
        // Removal needs both the same ID and the same object, so a different object sharing the ID
        // leaves the stored entry in place.
        if (hurtTarget.ContainsKey(target.GetOwnerID()) && hurtTarget[target.GetOwnerID()] == target)
        {
            hurtTarget.Remove(target.GetOwnerID());
            return true;
        }
        return false;
    }

    public void SetHarmInfo(FightInfo theFightInfo)
    {
        fightInfo = theFightInfo;
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        if (fightInfo == null)
        {
            return false;
        }

        // An empty target set keeps the harm from ticking and reports false, even while it is
        // enabled.
        if (hurtTarget.Count == 0)
        {
            return false;
        }
        DoHarm();
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        hurtTarget.Clear();
    }

    public void DoHurt(HurtGameObject hurtGo)
    {
        if (fightInfo == null)
        {
            return;
        }

        // The callbacks run only after Hurt has returned for this target.
        hurtGo.Hurt(fightInfo);
        if (hurtCall != null)
        {
            hurtCall(fightInfo, hurtGo);
        }
    }

    public void StartHarm()
    {
        Enable = true;
    }

    public void StopHarm()
    {
        Enable = false;
    }

    protected virtual void DoHarm()
    {

    }

    public virtual void SetFrequency(float frequency)
    { }

    public static HarmUpdateBase CreatHarmUpdate(HARM_FREQUENCY_TYPE type)
    {
        switch (type)
        {
            case HARM_FREQUENCY_TYPE.ONCE:
                return new HarmOnce();
            case HARM_FREQUENCY_TYPE.FREQUENCY:
                return new HarmFrequency();
        }

        // Any other type yields null, so callers must check the result.
        return null;
    }

    private void CreatHurtEffect(FightInfo info, HurtGameObject target)
    {
        if (info.hurtPoint == Vector3.zero)
        {
            return;
        }
        //特殊的技能特效优先
        int effectId = -1;
        if (info.hurtEffectInfo != null)
        {
            effectId = info.hurtEffectInfo.effectID;
        }
        else
        {
            int bodyType = target.GetBodyMaterialType();
            HurtEffect he = Singleton<HurtEffectData>.GetInstance().GetData(info.weaponMateriaType, bodyType);
            if (he != null)
            {
                effectId = he.EffectID;
            }
        }


        SingletonMono<EffectManager>.GetInstance().AddEffect(effectId, Vector3.zero, Vector3.zero, info.hurtPoint, Quaternion.identity);

    }
}
