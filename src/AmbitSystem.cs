/*
 * The player's cultivation level (ambit) and rage (Player.SystemAmbit). The level is the player's
 * ATT_LEVEL attribute, one of AMBITLEVEL (LevelUp, SetPlayerLevel); GetLevelName gives its name.
 * Rage souls (from soul pick-ups, AddRageSoule) fill the rage bar (AmbitRagePlane); a full bar
 * glows. The transformation QTE changes the body (ChangeBody: stronger attack and defence, super
 * armour) and starts the rage time (StartRageTime), which drains the bar over RAGE_TIME seconds;
 * when it is empty, or StopRageImidiate is called, the body changes back (RecoverBody).
 */
using UnityEngine;

public class AmbitSystem
{
	public const float MAX_RAGE = 1000f;
	public const float RAGE_TIME = 20f;
	/// <summary>
	/// Attack and defence of the changed body, as a share added to the normal values.
	/// </summary>
	public const float RAGE_ATTRIBUTE_PERCENT = 0.5f;

	private Player m_cPlayer;
	private float m_fRage = 0f;
	private bool m_bRageTime = false;
	private bool m_bChanged = false;
	private float m_fRageStart = 0f;

	public AmbitSystem(Player player)
	{
		m_cPlayer = player;
	}

	/// <summary>
	/// The display name of a level (AMBITLEVEL value); empty for an unknown one.
	/// </summary>
	public static string GetLevelName(float level)
	{
		switch ((AMBITLEVEL)Mathf.RoundToInt(level))
		{
			case AMBITLEVEL.LIANQI_MIDDLE: return "炼气中期";
			case AMBITLEVEL.LIANQI_UPPER: return "炼气后期";
			case AMBITLEVEL.ZHUJI_LOWER: return "筑基初期";
			case AMBITLEVEL.ZHUJI_MIDDLE: return "筑基中期";
		}
		return string.Empty;
	}

	private ModAttribute Attribute
	{
		get { return m_cPlayer != null ? m_cPlayer.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute : null; }
	}

	public AMBITLEVEL Level
	{
		get
		{
			ModAttribute att = Attribute;
			int lv = att != null ? Mathf.RoundToInt(att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LEVEL)) : 1;
			return (AMBITLEVEL)Mathf.Clamp(lv, (int)AMBITLEVEL.LIANQI_MIDDLE, (int)AMBITLEVEL.ZHUJI_MIDDLE);
		}
	}

	public void SetPlayerLevel(AMBITLEVEL level)
	{
		ModAttribute att = Attribute;
		if (att != null)
			att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_LEVEL, (float)level, true);
	}

	/// <summary>
	/// Up one level; false at the top level.
	/// </summary>
	public bool LevelUp()
	{
		return LevelUp(1);
	}

	/// <summary>
	/// Up count levels, at most to the top level; false when the level did not change.
	/// </summary>
	public bool LevelUp(int count)
	{
		int now = (int)Level;
		int to = Mathf.Clamp(now + count, (int)AMBITLEVEL.LIANQI_MIDDLE, (int)AMBITLEVEL.ZHUJI_MIDDLE);
		if (to == now)
			return false;
		SetPlayerLevel((AMBITLEVEL)to);
		return true;
	}

	public float Rage
	{
		get { return m_fRage; }
	}

	public bool IsRageFull()
	{
		return m_fRage >= MAX_RAGE;
	}

	public bool IsChanged
	{
		get { return m_bChanged; }
	}

	private AmbitRagePlane RageBar
	{
		get
		{
			EZGUIManager gui = Singleton<EZGUIManager>.GetInstance();
			return gui != null ? gui.GetGUI<AmbitRagePlane>() : null;
		}
	}

	/// <summary>
	/// Adds rage souls (not while the rage time drains the bar); the bar shows and glows once full.
	/// </summary>
	public void AddRageSoule(float value)
	{
		if (value <= 0 || m_bRageTime)
			return;
		bool wasFull = IsRageFull();
		m_fRage = Mathf.Min(MAX_RAGE, m_fRage + value);
		AmbitRagePlane bar = RageBar;
		if (bar == null)
			return;
		bar.SetProgress(m_fRage / MAX_RAGE);
		if (IsRageFull() && !wasFull)
			bar.GetRage();
		else
			bar.ShowBar(false);
	}

	/// <summary>
	/// The changed body: attack and defence up, hits no longer interrupt.
	/// </summary>
	public void ChangeBody()
	{
		if (m_bChanged || m_cPlayer == null)
			return;
		m_bChanged = true;
		ApplyBody(RAGE_ATTRIBUTE_PERCENT);
		ModFight fight = m_cPlayer.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
		if (fight != null)
			fight.SetStrong(true);
	}

	public void RecoverBody()
	{
		if (!m_bChanged || m_cPlayer == null)
			return;
		m_bChanged = false;
		ApplyBody(-RAGE_ATTRIBUTE_PERCENT / (1f + RAGE_ATTRIBUTE_PERCENT));
		ModFight fight = m_cPlayer.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
		if (fight != null)
			fight.SetStrong(false);
	}

	private void ApplyBody(float percent)
	{
		ModAttribute att = Attribute;
		if (att == null)
			return;
		att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_PHY_ATK, percent, true);
		att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_MAG_ATK, percent, true);
		att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_PHY_DEF, percent, true);
		att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_MAG_DEF, percent, true);
	}

	/// <summary>
	/// Starts draining the bar; the body changes back when it is empty.
	/// </summary>
	public void StartRageTime()
	{
		if (m_bRageTime)
			return;
		m_bRageTime = true;
		m_fRageStart = GameTime.time;
		AmbitRagePlane bar = RageBar;
		if (bar != null)
			bar.ShowBar(true);
	}

	/// <summary>
	/// Ends the rage at once: the bar empties and the body changes back.
	/// </summary>
	public void StopRageImidiate()
	{
		m_bRageTime = false;
		m_fRage = 0f;
		RecoverBody();
		AmbitRagePlane bar = RageBar;
		if (bar != null)
		{
			bar.SetProgress(0f);
			bar.LightOff();
			bar.HideBar();
		}
	}

	/// <summary>
	/// Runs the rage time; called by the player once a frame.
	/// </summary>
	public void Update()
	{
		if (!m_bRageTime)
			return;
		float left = 1f - (GameTime.time - m_fRageStart) / RAGE_TIME;
		m_fRage = MAX_RAGE * Mathf.Clamp01(left);
		AmbitRagePlane bar = RageBar;
		if (bar != null)
			bar.SetProgress(m_fRage / MAX_RAGE);
		if (left <= 0f)
			StopRageImidiate();
	}
}
