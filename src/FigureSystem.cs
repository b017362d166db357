/*
 * The player's talisman (figure) system (Player.SystemFigure): the figure energy that the player's
 * weapon hits charge (FightInfo._figureEnergy) and the talisman skills drain, the talisman skills
 * learned, and the one equipped (SkillID), whose effect shows on the worn weapon while it is bound
 * (BindWeaponEffect / DeleteWeaponEffect) and whose skill the talisman key casts (CastSkill). The
 * energy gauge of the HUD (PlayerGUI) follows Energy; it shows from the first talisman learned on
 * (RoleGrowDataSaveData.bFuzhi).
 */
using UnityEngine;
using System.Collections.Generic;

public class FigureSystem
{
	public const float DEFAULT_MAX_ENERGY = 100f;

	private Player m_cPlayer;
	private float m_fEnergy = 0f;
	private float m_fMaxEnergy = DEFAULT_MAX_ENERGY;
	private int m_nSkillID = 0;
	private List<int> m_lstLearned = new List<int>();
	private int m_nWeaponEffectID = 0;

	public FigureSystem(Player player)
	{
		m_cPlayer = player;
	}

	/// <summary>
	/// The figure energy now.
	/// </summary>
	public float Energy
	{
		get { return m_fEnergy; }
	}

	/// <summary>
	/// The equipped talisman skill (FigureSkillData id), 0 when none.
	/// </summary>
	public int SkillID
	{
		get { return m_nSkillID; }
	}

	/// <summary>
	/// The learned talisman skills, in the order they were learned.
	/// </summary>
	public List<int> LearnedSkillID
	{
		get { return m_lstLearned; }
	}

	public bool IsFull()
	{
		return m_fEnergy >= m_fMaxEnergy;
	}

	private void SetEnergy(float value)
	{
		m_fEnergy = Mathf.Clamp(value, 0f, m_fMaxEnergy);
		if (m_cPlayer != null)
		{
			m_cPlayer.m_RoleGrowDatas.FuNum = m_fEnergy;
			m_cPlayer.m_RoleGrowDatas.MaxFuNum = m_fMaxEnergy;
		}
		EZGUIManager gui = Singleton<EZGUIManager>.GetInstance();
		PlayerGUI hud = gui != null ? gui.GetGUI<PlayerGUI>() : null;
		if (hud != null && hud._cPlayerPanel != null && hud._cPlayerPanel.activeSelf)
			hud.SetFULUBarProgress(m_fEnergy, m_fMaxEnergy);
	}

	public void AddFigureEnergy(float value)
	{
		if (value <= 0f)
			return;
		SetEnergy(m_fEnergy + value);
	}

	/// <summary>
	/// Drains value (a channelled skill's drain of this frame).
	/// </summary>
	public void ReduceEnergyPerFram(float value)
	{
		if (value <= 0f)
			return;
		SetEnergy(m_fEnergy - value);
	}

	public void ClearFigureEnergy()
	{
		SetEnergy(0f);
	}

	/// <summary>
	/// Learns talisman skill id (once); false when the table does not know it.
	/// </summary>
	public bool LearnSkill(int id)
	{
		if (GetFigureSkillData(id) == null)
			return false;
		if (!m_lstLearned.Contains(id))
			m_lstLearned.Add(id);
		// The first talisman brings the talisman gauge onto the HUD.
		if (m_cPlayer != null && !m_cPlayer.m_RoleGrowDatas.bFuzhi)
		{
			m_cPlayer.m_RoleGrowDatas.bFuzhi = true;
			if (PlayerGUI.Instance != null && PlayerGUI.Instance._cPlayerPanel.activeSelf)
				PlayerGUI.Instance.Show();
		}
		return true;
	}

	/// <summary>
	/// Equips talisman skill id (learning it if needed) and binds its effect to the weapon.
	/// </summary>
	public bool ResetSkill(int id)
	{
		if (!LearnSkill(id))
			return false;
		DeleteWeaponEffect();
		m_nSkillID = id;
		BindWeaponEffect();
		return true;
	}

	/// <summary>
	/// Unequips the talisman skill and takes its effect off the weapon.
	/// </summary>
	public void DetachSkill()
	{
		DeleteWeaponEffect();
		m_nSkillID = 0;
	}

	/// <summary>
	/// Casts the equipped talisman's skill (its first level) when the energy holds its cost; a
	/// talisman cast once spends the cost, a channelled (LOOP) one drains it while it runs.
	/// </summary>
	public bool CastSkill()
	{
		FigureSkillData.Data data = GetFigureSkillData(m_nSkillID);
		if (data == null || data.SkillID_F <= 0 || m_fEnergy < data.EnergyCost_F)
			return false;
		if (!CSkillManager.Instance.CastPlayerSkill(data.SkillID_F))
			return false;
		if (data.UseType != SKILL_USE_TYPE.LOOP)
			SetEnergy(m_fEnergy - data.EnergyCost_F);
		return true;
	}

	public FigureSkillData.Data GetFigureSkillData(int id)
	{
		return Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(id);
	}

	/// <summary>
	/// Shows the equipped talisman's effect on the weapon in the player's hand (the effect of the
	/// current weapon type from the figure effect table).
	/// </summary>
	public bool BindWeaponEffect()
	{
		DeleteWeaponEffect();
		if (m_cPlayer == null || m_nSkillID <= 0)
			return false;
		FigureSkillData.Data data = GetFigureSkillData(m_nSkillID);
		if (data == null)
			return false;
		FigureEffectData.Data effect = Singleton<FigureEffectData>.GetInstance().GetEffectInfo(data.ID);
		if (effect == null)
			return false;
		EquipCfgType type = (EquipCfgType)m_cPlayer.weaponManager.currentWeaponType;
		int effectId;
		if (!effect.EffectID.TryGetValue(type, out effectId) && !effect.EffectID.TryGetValue(EquipCfgType.EQCHILD_CT_WEAPON, out effectId))
			return false;
		if (effectId <= 0)
			return false;
		GameObject weapon = m_cPlayer.RoleChildObj.GetGoByType(RoleChildType.RCT_PLAYER_MESH_RIGHT_WEAPON);
		if (weapon == null)
			weapon = m_cPlayer.gameObject;
		if (weapon == null)
			return false;
		m_nWeaponEffectID = EffectManager.Instance.AddEffectBind(effectId, weapon);
		return m_nWeaponEffectID > 0;
	}

	public void DeleteWeaponEffect()
	{
		if (m_nWeaponEffectID > 0)
			EffectManager.Instance.Delete(m_nWeaponEffectID);
		m_nWeaponEffectID = 0;
	}
}
