/*
 * Plays one animation clip once through the role's ModAnimation module and tracks its playback
 * time. It also fires each registered callback once, when the clip's normalized progress passes
 * that callback's threshold. The first Update after a reset starts the clip, picking random or
 * fixed play with or without a crossfade, then takes the clip length from the live state. Later
 * Updates read the module's current state, and Update returns false and clears Enable once the
 * state time reaches its length. The four event lists are parallel and change only together,
 * through AddEvent and ClearEvent.
 */
using UnityEngine;
using System.Collections.Generic;


//Animation动画播放事件


public class PlayRoleAnimationOnce : RoleBev
{
	private int aniIndex ;
	private float timeCount;
	private float aniLength;
	/// <summary>
	/// Every play call uses ClampForever, so the clip holds its last pose instead of looping while
	/// Update waits for time to reach length.
	/// </summary>
	private const WrapMode wrapMod = UnityEngine.WrapMode.ClampForever;
	/// <summary>
	/// A negative value means no explicit fade, and Update then calls the play overloads that take
	/// no fade argument.
	/// </summary>
	private float fadeLength = -1;
	public float AniSpeed = 1.0f;

	/// <summary>
	/// Entry i of these four lists together describes one event: its progress threshold, callback,
	/// fired flag and one-frame look-ahead flag.
	/// </summary>
	private List<float> eventTime = new List<float>();
	private List<Callback> eventCall = new List<Callback>();
	private List<bool> eventDone = new List<bool>();
	private List<bool> eventBeforCheck = new List<bool>();

	public PlayRoleAnimationOnce()
	{
	}

	public PlayRoleAnimationOnce( ModAnimation mod, int index )
	{
		role = mod.Role;
		SetValue( mod, index );
	}

    public ModAnimation ModAni
    {
        get;
        set;
    }

    public bool RandomPlay
    {
        get;
        set;
    }

    public bool ResetPlay
    {
        get;
        set;
    }

    public float FadeLength
    {
        get
        {
            return this.fadeLength;
        }
        set
        {
            this.fadeLength = value;
        }
    }

    public AniInfo.AniInfoNode AniInfoNode
    {
        get;
        private set;
    }

    /// <summary>
    /// With no module or an index of 0 or less, AniInfoNode and aniLength keep their old values. An
    /// index the module does not know sets AniInfoNode to null and keeps the old length.
    /// </summary>
    public int AniINdex
    {
        get
        {
            return this.aniIndex;
        }
        set
        {
            this.aniIndex = value;

            if (this.ModAni != null && value > 0)
            {
                this.AniInfoNode = this.ModAni.GetAniInfoNodeByIdx((ACTION_INDEX)this.aniIndex);
                if (this.AniInfoNode == null)
                {
                    return;
                }

                string aniName = this.AniInfoNode.Name;
                if (!string.IsNullOrEmpty(aniName))
                {
                    this.aniLength = this.ModAni.GetAnimationLength(aniName);
                }
            }
        }
    }


	public override float GetCurrentTime ()
	{
		return timeCount;
	}

    /// <summary>
    /// Returns normalized progress, so time 0.3 with length 1.2 gives 0.25, and it returns 0 when
    /// there is no module or no current state.
    /// </summary>
    public float GetAniProgress()
    {
        if (this.ModAni == null)
        {
            return 0.0f;
        }

        if (this.ModAni.CurrentAniState == null)
        {
            return 0.0f;
        }

        return this.ModAni.CurrentAniState.time / this.ModAni.CurrentAniState.length;
    }

	public override float GetLength ()
	{
		return aniLength;
	}

    public float AniLength
    {
        get
        {
            return aniLength;
        }
    }

    public float CurrentTime
    {
        get
        {
            return this.timeCount;
        }
    }

	public override void SetActor (Role theRole)
	{
		base.SetActor (theRole);
		ModAni = theRole.GetModule( MODULE_TYPE.MT_MOTION ) as ModAnimation;
	}

	public void AddEvent( Callback call, float time )
	{
		AddEvent( call, time, false );
	}

	/// <summary>
	/// time is a normalized threshold between 0 and 1 of the clip, not seconds, because Update
	/// compares it with state time divided by length.
	/// </summary>
	public void AddEvent( Callback call, float time, bool isBeforeCheck )
	{
		eventCall.Add( call );
		eventTime.Add( time );
		eventDone.Add( false );
		eventBeforCheck.Add( isBeforeCheck );
	}

	public void ClearEvent()
	{
		eventCall.Clear();
		eventTime.Clear();
		eventDone.Clear();
		eventBeforCheck.Clear();
	}

	/// <summary>
	/// RandomPlay is cleared here, so callers that want random play must set it after this call.
	/// </summary>
	public void SetValue( ModAnimation mod, int index )
	{
		ModAni = mod;
		AniINdex = index;
		RandomPlay = false;
	}

	/// <summary>
	/// Reset runs first so the time and fired flags are cleared before the new clip is assigned.
	/// </summary>
	public void Reset( ModAnimation mod, int index )
	{
		Reset();
		SetValue( mod, index );
	}

    public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( ModAni == null )
		{
			return false;
		}

		if( !isStarted )
		{
			if( RandomPlay )
			{
				if( fadeLength >= 0 )
				{
                    ModAni.PlayAnimationRandom((ACTION_INDEX)aniIndex, AniSpeed, wrapMod, false, this.ResetPlay, this.FadeLength);
				}
				else
				{
                    ModAni.PlayAnimationRandom((ACTION_INDEX)aniIndex, AniSpeed, wrapMod, false, this.ResetPlay);
				}
			}
			else
			{
				if( fadeLength >= 0 )
				{
                    ModAni.PlayAnimation((ACTION_INDEX)aniIndex, AniSpeed, wrapMod, false, this.ResetPlay, UnityEngine.AnimationCullingType.BasedOnUserBounds, this.FadeLength);
				}
				else
				{
                    ModAni.PlayAnimation((ACTION_INDEX)aniIndex, AniSpeed, wrapMod, false, this.ResetPlay);
				}
			}

			// After the play call, length and node come from what the module is actually playing,
			// which for random play may not be the node looked up by index.
			if( ModAni.CurrentAniState != null )
			{
				aniLength = ModAni.CurrentAniState.length;
                this.AniInfoNode = this.ModAni.CurAniInfo;
			}

			isStarted = true;

		}

		if( ModAni.CurrentAniState == null )
		{
			return false;
		}

		if( eventCall.Count > 0 && ModAni.CurrentAniState != null )
		{
			float progress = ModAni.CurrentAniState.time / ModAni.CurrentAniState.length;
			for( int i=0; i<eventCall.Count; i++ )
			{
				if( eventDone[i] )
				{
					continue;
				}

				float eventProgress = progress;
				if( eventBeforCheck[i] )
				{
					// Look-ahead adds one frame: time 0.45, deltaTime 0.05 and length 1 give 0.5,
					// so an event at 0.5 fires this frame rather than the next.
					eventProgress = ( ModAni.CurrentAniState.time + GameTime.deltaTime ) / ModAni.CurrentAniState.length;
				}

				if( eventProgress >= eventTime[i] )
				{
					if( eventCall[i] != null )
					{
						eventCall[i].Invoke();
					}
					// The event is marked done even when its callback is null, so it is not tested
					// again until Reset.
					eventDone[i] = true;
				}
			}
		}

        // On the final frame timeCount is not updated, so GetCurrentTime keeps the last time below
        // the length.
        if (ModAni.CurrentAniState.time >= ModAni.CurrentAniState.length)
        {
            Enable = false;
            return false;
        }
        else
        {
            this.timeCount = ModAni.CurrentAniState.time;
        }

		return true;
	}

	/// <summary>
	/// Drops the module and all events, so Update returns false until SetValue or SetActor supplies
	/// a module again.
	/// </summary>
	public override void Destroy ()
	{
		ModAni = null;
		timeCount = 0;
		aniIndex = 0;
		ClearEvent();
	}

	public override void Quit ()
	{
		base.Quit ();
	}

	/// <summary>
	/// Registered events are kept but marked unfired, so they fire again on the next play.
	/// </summary>
	public override void Reset ()
	{
		this.timeCount = 0 ;
		base.Reset ();
		for( int i=0; i<eventDone.Count; i++ )
		{
			eventDone[i] = false;
		}
	}
}
