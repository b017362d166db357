/*
 * Hit reactions for a role. A base class holds the motion module, a shared PlayRoleAnimationOnce
 * player and a recover time, a factory maps a type number to a concrete reaction, and subclasses
 * chain clips and controller movement through small state machines. Each reaction advances by
 * per-frame Update calls, which return false once it ends, and most subclasses also clear Enable
 * then. SetActor must run before Update, because it fetches the module and sets up the player.
 * Data arrives through ReadData from a string row or through GetData from attack data.
 * RoleHurtPhysics picks one reaction from the attack force and forwards Update, Reset and Destroy
 * to it.
 */
using UnityEngine;

public class RoleHurtBev : RoleBev, IDataReader
{
	/// <summary>
	/// In seconds: RoleHurtNormal sets isRecover once the clip time left drops below this.
	/// </summary>
	protected float recoverTime;
	protected ModAnimation modAni;
	public Vector3 AttackSourcePoint;
    protected bool isRecover;
    /// <summary>
    /// Each reaction owns one player and reuses it for successive clips by setting AniINdex and
    /// then calling Reset.
    /// </summary>
    protected PlayRoleAnimationOnce play = new PlayRoleAnimationOnce(); 
	#region promp
	public RoleHurtBev(Role role)
	{
		SetActor( role );
	}

    public RoleHurtBev()
	{
	}

    public bool IsRecover
    {
        get
        {
            return isRecover;
        }
    }

	/// <summary>
	/// Reads one token at index and advances index, so subclasses call this first and the recover
	/// time always leads their row; float.Parse throws on malformed text.
	/// </summary>
	public virtual void ReadData( string[] str, ref int index )
	{
		recoverTime = float.Parse( str[index++] );
	}


	/// <summary>
	/// base.SetActor runs first so role is set. ResetPlay true and a 0.2 fade are defaults that
	/// subclasses may overwrite after calling this, as RoleHurtRecede does with 0.1.
	/// </summary>
	public override void SetActor (Role role)
	{
		base.SetActor (role);
		modAni = role.GetModule( MODULE_TYPE.MT_MOTION ) as ModAnimation;
		play.SetActor( role );
		play.ResetPlay = true;
		play.FadeLength = 0.2f;
    }

	public virtual void GetData( RoleAttackBevData data, FightInfo  fightInfo )
	{
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( modAni == null )
		{
			return false;
		}

		return true;
	}

    public override void Destroy()
    {
        base.Destroy();
        this.modAni = null;
        
    }

    /// <summary>
    /// Rewinds the shared player and clears isRecover so the reaction can replay from the start.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        play.Reset();
        isRecover = false;
    }

    #endregion
}



public class RoleHurtBevFactory : Singleton<RoleHurtBevFactory>
{
    /// <summary>
    /// Returns a new unconfigured reaction, or null for an unknown type; the caller still has to
    /// call SetActor and supply data.
    /// </summary>
    public RoleHurtBev GetHurtBev( int type )
    {
        RoleHurtBev hurtBev = null;

        switch( type )
        {
            case (int)RoleHurtBevType.STAND:
                {
                    return new RoleHurtStand();
                }
            case (int)RoleHurtBevType.BACK:
                {
                    return new RoleHurtRecede();
                }
            case (int)RoleHurtBevType.DOWN:
                {
                    return new RoleHurtDown();
                }
            case (int)RoleHurtBevType.FLY:
                {
                    return new RoleHurtFly();
                }
            case (int)RoleHurtBevType.NORMAL:
                {
                    return new RoleHurtNormal();
                }
            case (int)RoleHurtBevType.FALLBACK:
                {
                    return new RoleHurtFallBack();
                }
            default:
                {
                    break;
                }
        }

        return hurtBev;
    }
}


//倒地
public class RoleHurtDown : RoleHurtBev
{
    public int FallDownAniIndex { get; private set; }
    public int UpAniIndex { get; private set; }

	private ControllerMovePhysics move = new ControllerMovePhysics();
	/// <summary>
	/// SKI covers the push together with the fall clip, and UP covers the stand-up clip; Update
	/// never enters DOWN.
	/// </summary>
	private State state = State.SKI;
	private enum State
	{
		SKI = 1,
		DOWN,
		UP,
	}

	public RoleHurtDown () {}

	/// <summary>
	/// The direction runs from the attack point to the role, so the push moves the role away from
	/// the attacker; clip indexes 1708 and 1707 are the fall and stand-up clips.
	/// </summary>
	public override void GetData (RoleAttackBevData data, FightInfo fightInfo)
	{
		base.GetData (data, fightInfo);
        Vector3 direction = role.GetTrans().position - fightInfo.attackPoint;
        SetForce(data.HMoveValue, direction);
		SetAni( 1708, 1707 );
	}

	public override void SetActor (Role role)
	{
		base.SetActor (role);
        // base.SetActor has to run first, because it sets this.role, which this line reads for the
        // controller.
        move.SetValue(this.role.roleGameObject.RoleController, Vector3.zero, true);
		play.ResetPlay = true;
	}

	public void SetForce( float distance, Vector3 direction )
	{
		move.SetForce( distance, direction  );
	}

    public void SetForce(Vector3 force)
    {
        move.SetForce(force);
    }

	public void SetAni( int laydown, int stand )
	{
        FallDownAniIndex = laydown;
        UpAniIndex = stand;
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( !isStarted )
		{
            play.AniINdex = FallDownAniIndex;
			isStarted = true;
		}

		// Both the movement and the fall clip are advanced each frame. Only once both have stopped
		// does the player switch to the stand-up clip and get rewound for it.
		if( state == State.SKI )
		{
			move.Update();
            play.Update();
            if (!move.Enable && !play.Enable)
            {
                play.AniINdex = UpAniIndex;
                state = State.UP;
                play.Reset();
            }
        }
		else if( state == State.UP )
		{
            if (!play.Update())
            {
                Enable = false;
                return false;
            }
        }

		return true;
	}

	/// <summary>
	/// Puts the reaction back in SKI so a replay starts with the push and fall again.
	/// </summary>
	public override void Reset ()
	{
		base.Reset ();
        play.Reset();
        move.Reset ();
		state = State.SKI;
	}

	public override void Destroy ()
	{
		base.Destroy ();
        play.Destroy();
		move.Destroy();
	}
}


public class RoleHurtFallBack : RoleHurtBev
{

    private int fallAniIndex;
    private int upAniIndex;
    private bool ignorRoleCollider;

    private State state = State.FALL;

    /// <summary>
    /// After the recover time the row holds the fall clip index, the stand-up clip index and a
    /// flag. The flag is true only when its token starts with "TRUE" in capitals.
    /// </summary>
    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        fallAniIndex = int.Parse(str[index++]);
        upAniIndex = int.Parse(str[index++]);
        ignorRoleCollider = str[index++].StartsWith("TRUE")? true : false;
    }



    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (!isStarted)
        {
            // The AniINdex setter looks up the node, and a null node means the clip is unknown, so
            // the reaction ends at once.
            play.AniINdex = fallAniIndex;
            if (play.AniInfoNode == null)
            {
                this.Enable = false;
                return false;
            }
             
            // The role turns to face the attacker only when the clip has move entries and a source
            // point is set, and Vector3.zero counts as unset. The target keeps the role's own
            // height so the turn stays level.
            if (play.AniInfoNode.AniMoveList != null && play.AniInfoNode.AniMoveList.Count > 0 && this.AttackSourcePoint != Vector3.zero)
            {
                role.GetTrans().LookAt(new Vector3(this.AttackSourcePoint.x, role.GetPos().y, this.AttackSourcePoint.z));
            }
            isStarted = true;
        }

        switch (state)
        { 
            // When the fall clip ends, the player switches to the stand-up clip and is rewound; UP
            // ends the reaction when that clip finishes.
            case State.FALL:
                if (!play.Update())
                {
                    state = State.UP;
                    play.AniINdex = upAniIndex;
                    play.Reset();
                }
                break;
            case State.UP:
                if (!play.Update())
                {
                    this.Enable = false;
                    return false;
                }
                break;
        }
        return true;
    }
    public override void Reset()
    {
        base.Reset();
        this.state = State.FALL;
    }


    private enum State
    {
        FALL = 0,
        UP,
    }
}



public class RoleHurtFly : RoleHurtBev
{

	/// <summary>
	/// AIR_UP rises, AIR_DOWN falls, DOWN plays the landing clip and UP plays the stand-up clip;
	/// Update never enters MOVE.
	/// </summary>
	private STATE state = STATE.AIR_UP;
    public int FlyUpAniIndex { get; private set; }
    public int FlyDownAniIndex { get; private set; }
    public int TouchGroundAniIndex { get; private set; }
    public int StandUpAniIndex { get; private set; }

	public bool EnableSki;

	private ControllerMovePhysics move = new ControllerMovePhysics();

    public ControllerMovePhysics Move
    {
        get
        {
            return this.move;
        }
    }

	private enum STATE
	{
		AIR_UP = 1,
		AIR_DOWN,
		DOWN,
        MOVE,
		UP,
	}

	public RoleHurtFly() { }

	public override void GetData (RoleAttackBevData data, FightInfo fightInfo)
	{
		base.GetData (data, fightInfo);

		Vector3 direction = role.GetTrans().position - fightInfo.attackPoint;

		// Horizontal push, height and the slide flag all come from the attack data; 1701 to 1704
		// are the rise, fall, landing and stand-up clip indexes.
		SetForce( data.Height, data.HMoveValue, direction, data.EnableSki );

		SetAni( 1701, 1702, 1703, 1704 );
	}

	public void SetForce( float height, float hSpeed, Vector3 direction, bool enableSki )
	{
        move.SetForce(height,hSpeed,direction);
		EnableSki = enableSki;
	}

    public void SetForce(Vector3 force)
    {
        move.SetForce(force);
    }

	public override void SetActor (Role role)
	{
		base.SetActor (role);
        move.SetValue(this.role.roleGameObject.RoleController, Vector3.zero, true);
	}

	public void SetAni( int up, int down, int touch, int stand )
	{
        FlyUpAniIndex = up;
        FlyDownAniIndex = down;
        TouchGroundAniIndex = touch;
        StandUpAniIndex = stand;
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( !isStarted )
		{
			isStarted = true;
		}

		if( state == STATE.AIR_UP )
		{
			// Airborne clips go straight to the module with Loop wrap, and these phases end on the
			// movement state rather than on clip end.
			modAni.PlayAnimation( (ACTION_INDEX)FlyUpAniIndex, UnityEngine.WrapMode.Loop );
			move.Update();

			// Once the movement reports falling, the falling clip starts and AIR_UP is left for
			// good.
			if( move.IsFallDown() )
			{
                modAni.PlayAnimation((ACTION_INDEX)FlyDownAniIndex, UnityEngine.WrapMode.Loop);
				state = STATE.AIR_DOWN;
			}
		}
		else if( state == STATE.AIR_DOWN )
		{
			move.Update();

			// While EnableSki is set, the role stays in AIR_DOWN after landing and keeps moving
			// until the slide has stopped.
			if( move.IsGrounded() && ( !EnableSki || !move.Enable ) )
			{
				// This only selects the landing clip; the player starts it on its first Update in
				// DOWN.
				play.AniINdex = TouchGroundAniIndex;
				move.Enable = false;
				state = STATE.DOWN;
			}
		}
		else if( state == STATE.DOWN )
		{
			move.Update();

			// When the landing clip ends, movement stops and the rewound player moves on to the
			// stand-up clip.
			if( !play.Update() )
			{
				move.Enable = false;
				play.AniINdex = StandUpAniIndex;
				play.Reset();
				state = STATE.UP;
			}
		}
		else if( state == STATE.UP )
		{
			if( !play.Update() )
			{
				Enable = false;
				return false;
			}
		}	

		return true;
	}

	public override void Reset ()
	{
		base.Reset ();
		move.Reset();
        play.Reset();
		state = STATE.AIR_UP;
	}

	public override void Destroy ()
	{
		base.Destroy ();
		move.Destroy();
        play.Destroy();
	}
}


public class RoleHurtNormal : RoleHurtBev
{

    private int aniIndex;

    public RoleHurtNormal() { }

	/// <summary>
	/// Reads one extra token after the recover time, the index of the clip to play.
	/// </summary>
	public override void ReadData (string[] str, ref int index)
	{
		base.ReadData (str, ref index);
        aniIndex = int.Parse(str[index++]);
    }

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( !isStarted )
		{
		    play.AniINdex = aniIndex;

            // RandomPlay is set after AniINdex, because the setter route through SetValue would
            // clear it; the null check uses the node found by index.
            play.RandomPlay = true;
            if (play.AniInfoNode == null)
            {
                this.Enable = false;
                return false;
            }
            if (play.AniInfoNode.AniMoveList!=null && play.AniInfoNode.AniMoveList.Count>0 && this.AttackSourcePoint != Vector3.zero)
            {
                role.GetTrans().LookAt(new Vector3(this.AttackSourcePoint.x, role.GetPos().y, this.AttackSourcePoint.z));
            }
            isStarted = true;
		}

        if (!play.Update())
        {
            return false;
        }

        // With AniLength 1.0, recoverTime 0.3 and current time 0.75, 0.25 time is left, which is
        // under 0.3, so isRecover turns true while the clip still plays.
        if (play.AniLength - play.GetCurrentTime() < recoverTime)
        {
            isRecover = true;
        }
		return true;
	}
}


public class RoleHurtPhysics : RoleHurtBev
{
	private RoleHurtBev hurtBev;

	public RoleHurtPhysics () { }

	/// <summary>
	/// Must run after SetActor because it reads role. Force z is the horizontal push and y the
	/// height. On the ground, zero for both gives a stand reaction, zero height gives recede,
	/// negative height gives down and positive height gives fly; in the air, fly is always chosen.
	/// Force (0,0,3) on the ground gives recede with a push of length 3 horizontally away from the
	/// attack point, or no push when the role stands level with that point.
	/// </summary>
	public void SetBev( FightInfo info )
	{
		float hMoveValue = info.attackForce.z;
		float height = info.attackForce.y;
		Vector3 dir = role.GetTrans().position - info.attackPoint;
		dir.y = 0;

		dir = dir.normalized * hMoveValue + new Vector3( 0.0f, height, 0.0f );

		if( role.roleGameObject.RoleController.isGrounded )
		{

			if( hMoveValue == 0 && height == 0 )
			{
				RoleHurtStand stand = new RoleHurtStand();
				stand.SetActor( role );
				stand.SetValue( 1700 );
				hurtBev = stand;
			}
			else if( height == 0 )
			{
				RoleHurtRecede recede = new RoleHurtRecede();
				recede.SetAni( 1705, 1709 );
				recede.SetActor( role );
				recede.SetForce( dir );
				hurtBev = recede;
			}
			else
			{
				if( height < 0 )
				{
					RoleHurtDown down = new RoleHurtDown();
					down.SetAni( 1708, 1707 );
					down.SetActor( role );
					// The negative height is dropped, so the down reaction is pushed only
					// horizontally.
					dir.y = 0;
					down.SetForce( dir );
					hurtBev = down;
				}
				else
				{
					RoleHurtFly fly = new RoleHurtFly();
					fly.SetActor( role );
					fly.SetForce( dir );
					fly.SetAni( 1701, 1702, 1703, 1704 );
					fly.EnableSki = false;
					hurtBev = fly;
				}
			}

		}
		else
		{
			RoleHurtFly fly = new RoleHurtFly();
			fly.SetActor( role );
			fly.SetForce( dir );
			fly.SetAni( 1701, 1702, 1703, 1704 );
			fly.EnableSki = false;
			hurtBev = fly;
		}
	}

	/// <summary>
	/// Forwards to the chosen reaction and ends when it ends; with no reaction chosen, it returns
	/// false.
	/// </summary>
	public override bool Update ()
	{
		if( !base.Update () )
		{
			return false;
		}

		if( hurtBev == null )
		{
			return false;
		}

		if( !hurtBev.Update() )
		{
			Enable = false;
			return false;
		}

		return true;
	}

	public override void Reset ()
	{
		base.Reset ();
		if( hurtBev != null )
		{
			hurtBev.Reset();
		}
	}

	public override void Destroy ()
	{
		base.Destroy ();

		if( hurtBev != null )
		{
			hurtBev.Destroy();
		}
	}
}


//后退
public class RoleHurtRecede : RoleHurtBev
{
    public int RecedeAniIndex { get; private set; }
    public int StopAniIndex { get; private set; }

	private ControllerMovePhysics move = new ControllerMovePhysics();

	public RoleHurtRecede () {}

	public override void GetData (RoleAttackBevData data, FightInfo fightInfo)
	{
		base.GetData (data, fightInfo);
        Vector3 direction = role.GetTrans().position - fightInfo.attackPoint;
        SetForce(data.HMoveValue, direction);
		SetAni( 1705, 1709 );
	}

	public void SetForce( float distance, Vector3 direction )
	{
		move.SetForce( distance, direction  );
	}

    public void SetForce(Vector3 force)
    {
        move.SetForce(force);
    }

	public void SetAni( int move, int stop )
	{
        RecedeAniIndex = move;
        StopAniIndex = stop;
	}

	public override void SetActor (Role role)
	{
		base.SetActor (role);
        move.SetValue(this.role.roleGameObject.RoleController, Vector3.zero, true);
		// Overrides the 0.2 fade set by the base SetActor.
		play.FadeLength = 0.1f;
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		// On start the receding clip loops on the module while the player is loaded with the stop
		// clip.
		if( !isStarted )
		{
			modAni.PlayAnimation( (ACTION_INDEX)RecedeAniIndex, UnityEngine.WrapMode.Loop );
			play.AniINdex = StopAniIndex;

            
			isStarted = true;
		}

		// Because && short-circuits, play.Update only runs once move.Update returns false. So the
		// stop clip begins after the push ends, and the reaction ends when both are done.
		if( !move.Update() && !play.Update() )
		{
			Enable = false;
			return false;
		}

		return true;
	}

	public override void Destroy ()
	{
		base.Destroy ();
		move.Destroy();
		play.Destroy();
	}

	public override void Reset ()
	{
		base.Reset ();
		move.Reset();
		play.Reset();
	}
}


public class RoleHurtStand : RoleHurtBev
{
    private int aniIndex;

	public RoleHurtStand(Role hurtRole) : base( hurtRole ) { }
	public RoleHurtStand () { }

	public override void SetActor (Role role)
	{
        base.SetActor(role);
    }

    /// <summary>
    /// A positive data.AniIndex picks the clip; otherwise clip index 1700 is used.
    /// </summary>
    public override void GetData(RoleAttackBevData data, FightInfo fightInfo)
    {
        if (data.AniIndex > 0)
        {
            this.aniIndex = data.AniIndex;
        }
        else
        {
            this.aniIndex = 1700;
        }
        this.SetValue(this.aniIndex);
    }

    /// <summary>
    /// Needs modAni from SetActor first. The player is rewound, and RandomPlay is set after
    /// play.SetValue because that call clears it.
    /// </summary>
    public void SetValue(int aniIndex)
	{
		if( play == null )
		{
			play = new PlayRoleAnimationOnce( modAni, aniIndex );
		}
		play.SetValue( modAni, aniIndex );
		play.Reset();
		play.RandomPlay = true;
		play.ResetPlay = true;
		play.FadeLength = 0.15f;

    }

	public override bool Update ()
	{
        if (!base.Update())
        {
            return false;
        }


        if (play == null)
        {
            return false;
        }

		if( !play.Update() )
		{
			Enable = false;
			return false;
		}


		return true;
	}

	public override void Reset ()
	{
		base.Reset();
		if( play == null )
		{
			return;
		}
		play.Reset();
	}

	public override void Destroy ()
	{
		base.Destroy ();
		play.Destroy();
	}
}
