/*
 * One skill slot of a role's skill module: the skill id and its cool-down. Use starts the
 * cool-down; the skill is ready again once CoolTime seconds of game time have passed.
 */
public class SSkillCoolTime
{
	public int ID;
	public float CoolTime;
	public float LastUseTime = -1f;

	public SSkillCoolTime()
	{
	}

	public SSkillCoolTime(int id, float coolTime)
	{
		ID = id;
		CoolTime = coolTime;
	}

	public bool IsReady(float now)
	{
		return LastUseTime < 0f || now - LastUseTime >= CoolTime;
	}

	/// <summary>
	/// Seconds left before the skill is ready (0 when ready).
	/// </summary>
	public float LeftTime(float now)
	{
		if (IsReady(now))
		{
			return 0f;
		}
		return CoolTime - (now - LastUseTime);
	}

	public void Use(float now)
	{
		LastUseTime = now;
	}

	public void Reset()
	{
		LastUseTime = -1f;
	}
}
