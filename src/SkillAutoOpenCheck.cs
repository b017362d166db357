/*
 * Opens a collider-based hit check on a child ColliderCheckObject after a delay, and closes it
 * again about 0.2 seconds of game time later. Init stores the caster, damage, hit animation, buff
 * and force values and closes the check. Update runs every frame and times the window from the
 * stored start time. While the check is open, SmallHitEnter turns each reported collision into a
 * magic hurt plus an optional buff.
 */
using UnityEngine;

public class SkillAutoOpenCheck : MonoBehaviour 
{
    private float m_fStartTime = 0f;
    private float m_fLastTime;
    private Role m_crole;
    private ColliderCheckObject scco;
    private float HitValue;
    private int HitAniId;
    private int BuffID;
    private float VForce;
    private float HForce;
    /// <summary>
    /// Ensures the handler is hooked and the check opened only once per Init; Update never clears
    /// it, so the window does not reopen.
    /// </summary>
    private bool IsOpen = false;

    public void Init(float gametime,float lasttime,Role srole,float hitvalue,int hitId,int buffid,float vforce,float hforce)
    {
        if (this.gameObject == null)
            return;
        scco = this.gameObject.GetComponentInChildren<ColliderCheckObject>();
        // On a first call this returns before m_crole is stored, which keeps Update idle.
        if (scco == null)
            return;
        // Starts closed so no collision is reported before the delay passes.
        scco.CloseCheck();
        m_fStartTime = gametime;
        m_fLastTime = lasttime;
        m_crole = srole;
        HitValue = hitvalue;
        HitAniId = hitId;
        BuffID = buffid;
        VForce = vforce;
        HForce = hforce;
        IsOpen = false;
    }

    public void Init(float gametime, float lasttime, Role srole, float hitvalue, int hitId)
    {
        // Defaults to no buff and, through the next overload, zero vertical and horizontal force.
        this.Init(gametime, lasttime, srole, hitvalue, hitId, 0);
    }
    public void Init(float gametime, float lasttime, Role srole, float hitvalue, int hitId,int buffid)
    {
        this.Init(gametime, lasttime, srole, hitvalue, hitId, buffid,0f,0f);
    }

    
    void Update()
    {
        if (m_crole == null)
            return;
        if (this.gameObject == null)
            return;
        if (scco == null)
            return;
        // Example: Init at time 10 with lasttime 0.5 opens the check on the first frame after
        // 10.5, and the next test closes it after 10.7.
        if (GameTime.time - m_fStartTime > m_fLastTime && IsOpen==false)
        {
            scco.OnHitEnter = SmallHitEnter;
            scco.OpenCheck();
            IsOpen = true;
        }
        if (GameTime.time - m_fStartTime >m_fLastTime+0.2f )
        {
            // Repeated on every later frame once past the window.
            scco.CloseCheck();
        }
    }

    void SmallHitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        {
            Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
            if (r != null)
            {
                if (r != m_crole)
                {
                    // NPCs get neither damage nor buff.
                    if (r._roleType!=ROLE_TYPE.RT_NPC)
                    {
                        ModFight fight = (r.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight);
                        FightInfo fightInfo = new FightInfo();
                        fightInfo._role = m_crole;
                        // Damage is the negated HitValue, so a positive configured value gives a
                        // negative amount.
                        fightInfo._damage = HitValue*-1;
                        fightInfo._fightType = FightInfo.FightType.FT_MAG;
                        fightInfo.hurtBev = HitAniId;
                        fightInfo.attackPoint = m_crole.GetPos();
                        // VForce goes on the y axis and HForce on z.
                        fightInfo.attackForce = new Vector3(0, VForce, HForce);
                        fight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);

                        if (r._roleType == ROLE_TYPE.RT_MONSTER)
                        {
                            Monster m = r as Monster;
                            // Bosses and elites are hurt but receive no buff.
                            if (m.Identity() != IdentityType.Boss && m.Identity() != IdentityType.Elite)
                            {
                                ModBuffProperty buff = (r.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty);
                                // A BuffID of 0 means no buff.
                                if (BuffID != 0)
                                {
                                    buff.AddBuff(BuffID);
                                }
                            }
                        }
                        if (r._roleType == ROLE_TYPE.RT_PLAYER)
                        {
                            ModBuffProperty buff = (r.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty);
                            if (BuffID != 0)
                            {
                                buff.AddBuff(BuffID);
                            }
                        }
                    }
                  
                }
            }
        }
    }
}
