/*
 * The player's weapon: drawn (OpenWeapon) or sheathed (CloseWeapon, SmoothClose), its type, and
 * whether its weapon effect emits. The weapon objects are the body's weapon attachment points.
 */
using UnityEngine;

public class WeaponManager
{
	private Player m_cPlayer;

	/// <summary>
	/// 当前武器类型
	/// </summary>
	public int currentWeaponType = 0;

	/// <summary>
	/// 武器是否拔出
	/// </summary>
	public bool weaponeActive = false;

	public bool weaponEmit = false;

	public void initialize(Player player)
	{
		m_cPlayer = player;
		weaponeActive = false;
		weaponEmit = false;
	}

	private void ShowWeapons(bool show)
	{
		if (m_cPlayer == null || m_cPlayer.roleGameObject == null)
			return;
		GameObject left = m_cPlayer.roleGameObject.GetAttachGO(ATTACHMENT.LEFT_WEAPON);
		GameObject right = m_cPlayer.roleGameObject.GetAttachGO(ATTACHMENT.RIGHT_WEAPON);
		if (left != null)
			left.SetActive(show);
		if (right != null)
			right.SetActive(show);
	}

	public void OpenWeapon()
	{
		weaponeActive = true;
		ShowWeapons(true);
	}

	public void CloseWeapon()
	{
		weaponeActive = false;
		weaponEmit = false;
		ShowWeapons(false);
	}

	/// <summary>
	/// Sheathes the weapon after the back-weapon clip (same end state as CloseWeapon).
	/// </summary>
	public void SmoothClose()
	{
		CloseWeapon();
	}

	public void SetWeaponEmit(bool emit)
	{
		weaponEmit = emit && weaponeActive;
	}
}
