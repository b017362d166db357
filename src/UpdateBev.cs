/*
 * Two per-frame effects built on UpdateBevBase. MaterailFadeEffect ramps a named float property on
 * a set of materials from 0 to 1 over a set time. ObjectShock jitters a transform's local position
 * by moving it between alternating random targets, and can shrink the amplitude over a set
 * duration. Both advance with GameTime.deltaTime, and MaterailFadeEffect and a timed ObjectShock
 * return false and clear Enable when their time is up. Reset restarts their clocks.
 */
using UnityEngine;
using UnityUtility;


public class MaterailFadeEffect : UpdateBevBase
{
	private Material[] fadeMaterial;
	private float fadeTime;
	private float timeCount;
	private string valueName;

	public MaterailFadeEffect () { }

	public void SetValue( Material[] materials, float time, string propertyName )
	{
		fadeMaterial = materials;
		fadeTime = time;
		valueName = propertyName;
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		if( fadeMaterial == null )
		{
			return false;
		}

		if( fadeMaterial.Length == 0 )
		{
			return false;
		}

		// A zero or negative time ends the effect before the division below.
		if( fadeTime <= 0 )
		{
			return false;
		}

		timeCount += GameTime.deltaTime;

		foreach( Material material in fadeMaterial )
		{
			if( material == null )
			{
				continue;
			}

			// fadeTime 2 and timeCount 0.5 give 0.25. Mathf.Lerp clamps its t, so the last frame
			// writes 1 even when timeCount overshoots.
			material.SetFloat( valueName, Mathf.Lerp( 0.0f, 1.0f, timeCount/fadeTime ) );
		}
		if( timeCount >= fadeTime )
		{
			Enable = false;
			return false;
		}

		return true;
	}

	public override void Reset ()
	{
		base.Reset ();
		timeCount = 0;
	}
}


public class ObjectShock : UpdateBevBase
{
	
	public Transform ShockTrans { get; private set; }
	public Transform FatherTrans { get; private set; }


	private Vector3 lastSelectPos;

	private TransMoveTargetLocal move = new TransMoveTargetLocal();
	public float Speed { get; private set; }
	public Vector3 LocalRange { get; private set; }
	public float Time { get; private set; }
	private float timecount;

	public SHAKE_TYPE ShakeType = SHAKE_TYPE.SPRING;
	public bool EnableShakeFade = true;

	private float scale = 1.0f;

	/// <summary>
	/// Must be called before Update, because it binds the mover to the transform.
	/// </summary>
	public void SetValue( Transform trans, Vector3 range, float speed, float time )
	{
		ShockTrans = trans;
		FatherTrans = ShockTrans.parent;
		move.SetActor( ShockTrans );
		SetShock( range, speed, time );
	}

	public void SetShock( Vector3 range, float speed, float time )
	{
		LocalRange = range;
		Time = time;
		Speed = speed;

		// The first target has a random x within plus or minus range.x and y of +range.y, so the
		// first GetNextPos flips y to -range.y.
		lastSelectPos = new Vector3( UnityEngine.Random.Range( -range.x, range.x ), range.y, 0 );
	}

	public override bool Update ()
	{
		if( !base.Update() )
		{
			return false;
		}

		// With Time 0 or below, the shake never ends through Update; only StopShake or Destroy
		// return the transform to zero.
		if( Time > 0 )
		{
			if( timecount >= Time )
			{
				Enable = false;
				ShockTrans.localPosition = Vector3.zero;
				return false;
			}
			if( EnableShakeFade )
			{
				// The amplitude factor comes from CurveMathod.easeOutExpo(1, 0, timecount/Time)
				// and is clamped to between 0 and 1.
				scale = CurveMathod.easeOutExpo( 1f, 0, timecount/Time );
				scale = Mathf.Clamp( scale, 0f, 1.0f );
			}
		}

		if( !isStarted )
		{
			move.SetPosAndSpeed( GetNextPos(), Speed );
			isStarted  = true;
		}

		// When the mover reaches its target, a new target is chosen and the mover restarts toward
		// it.
		if( !move.Update() )
		{
			move.SetPosAndSpeed( GetNextPos(), Speed );
			move.Reset();
		}

		timecount += GameTime.deltaTime;

		return true;
	}

	/// <summary>
	/// For both shake types, each call flips the sign of y and rolls a new x. With range (0.2, 0.1)
	/// and scale 0.5, y alternates between 0.05 and -0.05. Any other type returns the last target
	/// again.
	/// </summary>
	private Vector3 GetNextPos()
	{
		Vector3 temp = Vector3.zero;
		if( ShakeType == SHAKE_TYPE.RANDOM )
		{
			float tempY = lastSelectPos.y >= 0 ? -LocalRange.y : LocalRange.y;
			lastSelectPos = new Vector3( UnityEngine.Random.Range( -LocalRange.x, LocalRange.x ), tempY, 0 );
		}
		else if( ShakeType == SHAKE_TYPE.SPRING )
		{
			float tempY = lastSelectPos.y >= 0 ? -LocalRange.y : LocalRange.y;
			lastSelectPos = new Vector3( UnityEngine.Random.Range( -LocalRange.x, LocalRange.x ), tempY, 0 );
		}

		temp = lastSelectPos;

		if( EnableShakeFade )
		{
			temp *= scale;
		}
		return temp;
	}

	public override void Reset ()
	{
		base.Reset ();
		timecount = 0;
		scale = 1.0f;
		move.Reset();
		// Rerolls the starting target with positive y, as SetShock does.
		lastSelectPos = new Vector3( UnityEngine.Random.Range( -LocalRange.x, LocalRange.x ), LocalRange.y, 0 );
	}

	/// <summary>
	/// Rewinds the timers and mover, then snaps the transform back to its local origin.
	/// </summary>
	public void StopShake()
	{
		Reset ();
		ShockTrans.localPosition = Vector3.zero;

	}

	public override void Destroy ()
	{
		base.Destroy ();
		move.Destroy();
		if( ShockTrans != null )
		{
			ShockTrans.localPosition = Vector3.zero;
		}
		ShockTrans = null;
		FatherTrans = null;
	}
}
