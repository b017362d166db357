/*
 * Plays a two-phase transformation for a Player. In the before phase, the role becomes invincible,
 * animation beforeAniIndex plays, and a lingering effect is spawned. When that phase ends, an
 * explosion effect is spawned, the body is changed or recovered, and a new after-phase instance is
 * handed over through ControlEventQTE. The after phase plays afterAniIndex with no fade and fires
 * timeline callbacks to show the body, plus a time slow on enter. It then starts rage time on
 * enter, or ends invincibility on exit.
 */
using UnityEngine;

public class QTERoleTransformer : QTERoleBev
{
	public const int changeEffectId = 663;
	public const int explodeEffect = 780;
	
    public bool IsBefore = true;
	public bool IsEnter = true;
	
	protected PlayRoleAnimationOnce play;
	
	protected int beforeAniIndex = 867;
	protected int afterAniIndex = 868;
	
	protected ModFight modFight;
	
	protected Player player;
	
	protected int stayEffectID;
	
	protected bool isStart = false;
	
	protected TimeLineEvent timeEvent;
	protected float timeSlowTime = 0.1f;
	protected float showBodyTime = 0.1f;
	
	public QTERoleTransformer ()
	{
	}
	
	
	public override bool Init (Role role)
	{
		if(!base.Init(role))
		{
			return false;
		}
		
		// Only Player roles are accepted. Any other role fails Init after base.Init has already
		// succeeded.
		if(role is Player)
		{
			player = role as Player;
		}
		else
		{
			return false;
		}
		
		modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
		
		play = new PlayRoleAnimationOnce();
		play.ResetPlay = true;
		
		timeEvent = new TimeLineEvent();
        timeEvent.SetValue(100.0f, null, null);
		return true;
	}
	
	public override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}
		
		if(player == null)
		{
			return false;
		}
		
		if(!isStart)
		{
			// 无敌
			
			modFight.IsInvincible = true;
			
			
			// The time slow is scheduled only for the after phase of an entering transform.
			if(IsEnter && !IsBefore)
			{
				timeEvent.AddEvent(new Callback(TimeSlow), timeSlowTime);
			}
			
			play.SetActor(m_cRole);
			play.AniINdex = IsBefore ? beforeAniIndex : afterAniIndex;
			
			if(!IsBefore)
			{
				play.FadeLength = 0.0f;
				
				timeEvent.AddEvent(new Callback(ShowBody), showBodyTime);
			}
			
			play.Reset();
			
			if(IsBefore)
			{
				stayEffectID =  SingletonMono<EffectManager>.GetInstance().AddEffect(changeEffectId,m_cRole.GetPos(),Vector3.zero,m_cRole.GetPos(),m_cRole.GetTrans().rotation);
			}
			
			isStart = true;
		}
		
		
		if(!IsBefore && timeEvent != null)
		{
			timeEvent.Update();
		}
		
		// A false result from play.Update is treated as the end of the current animation.
		if(!play.Update())
		{
			if(IsBefore)
			{
				// 变形
				SingletonMono<EffectManager>.GetInstance().AddEffect(explodeEffect,m_cRole.GetPos(),Vector3.zero,m_cRole.GetPos(),m_cRole.GetTrans().rotation);
				
				if(IsEnter)
				{
					player.SystemAmbit.ChangeBody();
				}
				else
				{
					player.SystemAmbit.RecoverBody();
				}
			
				
				// The after phase runs as a separate instance given to the role's state machine.
				// This instance returns true here rather than ending.
				QTERoleTransformer rope = new QTERoleTransformer();
				rope.IsEnter = IsEnter;
				rope.IsBefore = false;
				
				rope.Init(m_cRole);				
				ControlEventQTE controlEvent = new ControlEventQTE(true,rope);
				m_cRole.modMFS.ChangeState(controlEvent);
			}
			else
			{
                if (!IsEnter)
				{
					modFight.IsInvincible = false;
				}
				else
				{
					player.SystemAmbit.StartRageTime();
				}
	
				// Only the after phase ends itself by returning false.
				return false;
			}
		}
		
		return true;
	}
	
	public override void Quit ()
	{
		if(player == null)
		{
			return;
		}
		
		// Teardown runs only while the animation is still enabled. It nulls player, so a second
		// Quit returns early.
		if(play.Enable)
		{
			play.Enable = false;
			
			
			if(!IsBefore)
			{
				m_cRole.roleGameObject.EnableBodyRender(true);
			}
			
			player.SystemAmbit.StopRageImidiate();
			
			// stayEffectID stays 0 when no effect was spawned, as in the after phase, so Delete is
			// skipped.
			if(stayEffectID > 0)
			{
				SingletonMono<EffectManager>.GetInstance().Delete(stayEffectID);
			}
			
			m_cRole = null;
			play = null;
			player = null;
		}

	}
	
	void TimeSlow()
	{
		// Time scale 0.2 is passed to BulletTimeController, together with 1.0 as its second
		// argument.
		SingletonMono<BulletTimeController>.GetInstance().ChangeTimeScale(0.2f,1.0f);
	}
	
	void ShowBody()
	{
		m_cRole.roleGameObject.EnableBodyRender(true);
	}
}
