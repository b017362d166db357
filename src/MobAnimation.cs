/*
 * Plays a monster's animation clips through the legacy Animation component, looking up clip names
 * in a table keyed by ACTION_INDEX that callers fill with SetAniName before Init. Attack clips use
 * consecutive indices from 350 and rest clips from 300, and one is picked at random using the
 * count fields. Immediate plays cross-fade by default and queue the default idle clip afterward,
 * so the monster returns to rest.
 */
using System;
using System.Collections;
using UnityEngine;

public class MobAnimation : MonoBehaviour
{
	/// <summary>
	/// Must run after the idle, attack and hit names are registered. Attack and hit clips are set
	/// to play once, so they end and the queued idle takes over.
	/// </summary>
	public void Init()
	{
		this.defaultName = this.GetAniName(ACTION_INDEX.AN_IDLE);
		base.animation.Play(this.GetAniName(ACTION_INDEX.AN_IDLE));
		for (int i = 0; i < this.attackAniAmount; i++)
		{
			base.animation[this.GetAniName(ACTION_INDEX.AN_ATTACK_0 + i)].wrapMode = WrapMode.Once;
		}
		base.animation[this.GetAniName(ACTION_INDEX.AN_BEATTACK_0)].wrapMode = WrapMode.Once;
	}

	public void SetAniWrapMode(ACTION_INDEX index, WrapMode mode)
	{
		string aniName = this.GetAniName(index);
		if (aniName != null)
		{
			base.animation[aniName].wrapMode = mode;
		}
	}

	public void SetAniName(ACTION_INDEX ai, string name)
	{
		// Hashtable.Add throws on a duplicate key, so each action can be named only once.
		this._nameIndexTable.Add(ai, name);
	}

	public string GetAniName(ACTION_INDEX ai)
	{
		// Returns null for an unregistered action, since the Hashtable indexer yields null for a
		// missing key.
		return (string)this._nameIndexTable[ai];
	}

	public void Update()
	{
	}

	public bool IsPlayingAtk()
	{
		for (int i = 0; i < this.attackAniAmount; i++)
		{
			if (base.animation.IsPlaying(this.GetAniName(ACTION_INDEX.AN_ATTACK_0 + i)))
			{
				return true;
			}
		}
		return false;
	}

	private void PlayAniByName(string name, bool bImmediately, bool bCrossFade)
	{
		if (bImmediately)
		{
			if (bCrossFade)
			{
				base.animation.CrossFade(name);
			}
			else
			{
				base.animation.Play(name);
			}
			// When the default clip itself is played, it is not queued again after itself.
			if (this.defaultName != null && name != this.defaultName)
			{
				base.animation.PlayQueued(this.defaultName);
			}
		}
		else
		{
			// A non-immediate play waits for the current clip to finish and queues no idle
			// follow-up.
			base.animation.PlayQueued(name);
		}
	}

	private void PlayAniByName(string name, bool bImmediately)
	{
		this.PlayAniByName(name, bImmediately, true);
	}

	public void Idle()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_IDLE), true);
	}

	public void Fallow()
	{
		if (this.nFallowAmount != 0)
		{
			// The integer Range excludes its upper bound, so with nFallowAmount 3 the pick is 300,
			// 301 or 302.
			int fallowIndex = UnityEngine.Random.Range(0, this.nFallowAmount);
			this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_FALLOW_0 + fallowIndex), true);
		}
		base.animation.PlayQueued(this.GetAniName(ACTION_INDEX.AN_IDLE));
	}

	public void Walk()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_WALK), true);
	}

	public void Run()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_RUN), true);
	}

	public void Die()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_DIE), true);
	}

	public void Attack()
	{
		if (this.attackAniAmount != 0)
		{
			int attackIndex = UnityEngine.Random.Range(0, this.attackAniAmount);
			this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_ATTACK_0 + attackIndex), true);
		}
		base.animation.PlayQueued(this.GetAniName(ACTION_INDEX.AN_IDLE));
	}

	public void MagicAttack(string aniName)
	{
		this.PlayAniByName(aniName, true);
	}

	public void BeAttack()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_BEATTACK_0), true);
	}

	public void Turn()
	{
		this.PlayAniByName(this.GetAniName(ACTION_INDEX.AN_TURN), true);
	}

	public void StopAni()
	{
		base.animation.Stop();
	}

	public bool IsPlaying(ACTION_INDEX ai)
	{
		return base.animation.IsPlaying(this.GetAniName(ai));
	}

	public void PlayAniByActionNum(ACTION_INDEX an)
	{
		if (an == ACTION_INDEX.AN_NONE)
		{
			return;
		}
		// The upper bound is exclusive, so with attackAniAmount 2, indices 350 and 351 both
		// route to a random attack instead of their own clip.
		if ((int)an >= 350 && (int)an < 350 + this.attackAniAmount)
		{
			this.Attack();
		}
		else
		{
			this.PlayAniByName(this.GetAniName(an), true);
		}
	}

	public string defaultName;

	public int attackAniAmount;

	public int beAttackAniAmount;

	public int nFallowAmount;

	public string className = "MobAnimation";

	private Hashtable _nameIndexTable = new Hashtable();
}
