/*
 * Damage over time: each target gets its own timer, is hit once when it enters and again each time
 * its timer reaches the interval. SetTarget, AddTarget and RemoveTarget keep these per-target
 * timers in step with the base target dictionary. The base Update calls DoHarm every frame the
 * harm is enabled, has fight info and has targets, and DoHarm advances every timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarmFrequency : HarmUpdateBase
{
    private float frequency;
    Dictionary<int, HarmTimeCounter> hurtList = new Dictionary<int, HarmTimeCounter>();

    public float Frequency
    {
        get { return frequency; }
        set { frequency = value; }
    }

    public override void SetTarget(HurtGameObject[] hurtGameObjects)
    {
        base.SetTarget(hurtGameObjects);

        if (hurtGameObjects == null || hurtGameObjects.Length == 0)
        {
            hurtList.Clear();
            return;
        }
        // Despite its name, this list collects incoming targets that already had a timer. Those
        // timers are kept, and any old timer whose target is not listed here is dropped below.
        List<HurtGameObject> toRemove = new List<HurtGameObject>();

        //原来的目标列表
        List<HarmTimeCounter> listOld = new List<HarmTimeCounter>(hurtList.Values);
        foreach (var h in hurtGameObjects)
        {
            if (hurtList.ContainsKey(h.GetOwnerID()))
            {
                toRemove.Add(h);
                continue;
            }
            else
            {
                hurtList.Add(h.GetOwnerID(), new HarmTimeCounter(h, this, frequency));
                // A new target is hit straight away, before its timer has run. Hurt is called
                // directly here, so the hurt callbacks are not invoked for this first hit.
                h.Hurt(fightInfo);
            }
        }
        foreach (var old in listOld)
        {

            if (toRemove.Contains(old.hurtTarget) == false)
            {
                hurtList.Remove(old.hurtTarget.GetOwnerID());
            }
        }
    }

    public override bool AddTarget(HurtGameObject target)
    {
        if (base.AddTarget(target))
        {
            // As in SetTarget, the first hit lands on entry and the timer schedules the following
            // ones.
            hurtList.Add(target.GetOwnerID(), new HarmTimeCounter(target, this, frequency));
            target.Hurt(fightInfo);
            return true;
        }
        return false;
    }

    public override bool RemoveTarget(HurtGameObject target)
    {
        if (base.RemoveTarget(target))
        {
            hurtList.Remove(target.GetOwnerID());
            return true;
        }
        return false;
    }
    protected override void DoHarm()
    {
        base.DoHarm();
        foreach (var h in hurtList.Values)
        {
            h.Update();
        }
    }

    public override void Reset()
    {
        base.Reset();
        hurtList.Clear();
    }

    public override void SetFrequency(float frequency)
    {
        this.Frequency = frequency;
    }

    public class HarmTimeCounter : UpdateBevBase
    {
        private float timeCount = 0;
        public HarmUpdateBase harmObject;
        private float deltaTime;
        public HurtGameObject hurtTarget;

        public HarmTimeCounter(HurtGameObject target, HarmUpdateBase harm, float frequency)
        {
            this.hurtTarget = target;
            this.harmObject = harm;
            this.deltaTime = frequency;
        }

        public override bool Update()
        {
            if (base.Update() == false)
            {
                return false;
            }
            if (harmObject == null)
            {
                return false;
            }
            if (hurtTarget == null)
            {
                return false;
            }

            // Elapsed time restarts at zero after each hit, so any overshoot is dropped: with an
            // interval of 0.5 and 0.2 s frames, hits land at 0.6, 1.2 and so on.
            timeCount += GameTime.deltaTime;
            if (timeCount >= deltaTime)
            {
                harmObject.DoHurt(hurtTarget);
                timeCount = 0;
            }
            return true;
        }
    }
}
