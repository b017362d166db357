/*
 * Spawns a role with an animation. SetActor hides the body. The first Update schedules the spawn
 * effect, the invincibility window and showing the body. The animation only starts updating once
 * the time line reaches ShowBodyTime. Quit makes the body visible and clears invincibility in case
 * the behaviour ended early. ReadData parses nine fields in a fixed order, and the copy
 * constructor copies them for Clone; play and timeEvent come from SetActor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RoleAnimationBorn : RoleBornBev
{
    float ShowBodyTime;
    int AniIndex;
    float EffectTime;
    int EffectID;

    float minWudi;
    float maxWudi;
    Vector3 EffectPosition;

    PlayRoleAnimationOnce play;
    TimeLineEvent timeEvent;
    bool hasShow;

    public RoleAnimationBorn()
    { }

    public RoleAnimationBorn(RoleAnimationBorn clone):base(clone)
    {
        minWudi = clone.minWudi;
        maxWudi = clone.maxWudi;
        ShowBodyTime = clone.ShowBodyTime;
        AniIndex = clone.AniIndex;
        EffectTime = clone.EffectTime;
        EffectID = clone.EffectID;
        EffectPosition = clone.EffectPosition;
    }
    /// <summary>
    /// Returns the effect resources for EffectID, or an empty array when there are none.
    /// </summary>
    public override KeyValuePair<string,Type> []GetRes()
    {
        List<KeyValuePair<string, Type>> effectList = new List<KeyValuePair<string, Type>>();
        KeyValuePair<string, System.Type>[] effectpath = UtilityRoleResource.GetEffectResPath(EffectID);
        if (effectpath != null)
        {
            effectList.AddRange(effectpath);
        }

        //出生动作没有声音

        return effectList.ToArray();
    }
    public override RoleBornBev Clone()
    {
        return new RoleAnimationBorn(this);
    }
    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        // Nine fields are read in this order, and index ends just past them. float.Parse and
        // int.Parse throw on text that is not a number.
        minWudi = float.Parse(str[index++]);
        maxWudi = float.Parse(str[index++]);
        ShowBodyTime = float.Parse(str[index++]);
        AniIndex = int.Parse(str[index++]);
        EffectTime = float.Parse(str[index++]);
        EffectID = int.Parse(str[index++]);
        float x = 0;
        x = float.Parse(str[index++]);
        float y = float.Parse(str[index++]);
        float z = float.Parse(str[index++]);
        EffectPosition = new Vector3(x, y, z);

    }



    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        play = new PlayRoleAnimationOnce();
        play.SetActor(theRole);
        play.FadeLength = 0;
        // The body stays hidden until ShowBody runs.
        role.roleGameObject.EnableBodyRender(false);
        timeEvent = new TimeLineEvent();

    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }


        if (isStarted == false)
        {
            // Only exactly zero falls back to 155.
            if (AniIndex == 0)
            {
                AniIndex = 155;
            }
            play.AniINdex = AniIndex;
            // EffectTime is measured on this behaviour's own time line, while ShowBody is an event
            // on the animation at 0.1.
            timeEvent.AddEvent(new Callback(CreatEffect), EffectTime);
            play.AddEvent(new Callback(ShowBody), 0.1f);


            isStarted = true;
            if (maxWudi > 0f && maxWudi > minWudi)
            {
                // minWudi and maxWudi are fractions of the animation length, used after AniINdex
                // is set. Example: 0.1 and 0.6 on a 2 s animation give invincibility from 0.2 s to
                // 1.2 s.
                timeEvent.AddEvent(new Callback(Wudi), minWudi*play.AniLength);
                timeEvent.AddEvent(new Callback(CancleWudi), maxWudi*play.AniLength);
            }
        }
        timeEvent.Update();
        
        // The animation is not updated before ShowBodyTime, so both it and its ShowBody event wait
        // until then.
        if(timeEvent.GetCurrentTime()>=ShowBodyTime)
        {
            if (play.Update() == false)
            {
                return false;
            }
        }

        
        return true;
    }
    void CreatEffect()
    {
        if (EffectID <= 0)
        {
            return;
        }

        Vector3 effectPos = role.GetTrans().TransformPoint(EffectPosition);
        SingletonMono<EffectManager>.GetInstance().AddEffect(EffectID, effectPos, Vector3.zero, effectPos, Quaternion.identity, null, false);
    }
    public override void Reset()
    {
        base.Reset();
        play.Reset();
        // A new time line drops any scheduled effect and invincibility events.
        timeEvent = new TimeLineEvent();
        hasShow = false;
    }

    public override void Quit()
    {
        base.Quit();
        // Shows the body if ShowBody has not run yet.
        if (!hasShow)
        {
            ShowBody();
        }

        ModFight modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        // Clears invincibility if the behaviour quits during the window.
        if (modFight.IsInvincible)
        {
            modFight.IsInvincible = false;
        }
    }
    void ShowBody()
    {
        role.roleGameObject.EnableBodyRender(true);
        hasShow = true;
    }

    void Wudi()
    {
        ModFight modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        modFight.IsInvincible = true;
    }

    void CancleWudi()
    {
        ModFight modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;

        modFight.IsInvincible = false;
    }
}
