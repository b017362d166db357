/*
 * The attack tables (GameData.Instance.attackTable): for each attack table id (a weapon's or a
 * monster's, see RoleModelInfo.AttackTable and the monster AI) its attack animations, each a list
 * of combo steps. Loaded on first use from Resources conf/AttackTable, one combo step a line, tab
 * separated (empty lines and lines starting with # or // are skipped):
 *   table id, weapon type, animation id, then the step's fields in the order of
 *   AttackAnimationInfo.ComboInfo (id, AttackType, AttackID, AttackValue, EnergyGet,
 *   AttackShakeID, TimeScaleID, WeaponMaterial, HForce, VForce, CloseAttackTime, StartIgnorTime,
 *   MinWuDi, MaxWuDi, AniShakeID, shakeStartTime, TimeChange, TimeChangeStart, RotateSpeed,
 *   FollowType, RotateType, StartRotateTime, EndRotateTime), then
 *   for AttackType 0 (sword) the three collider parts,
 *   for AttackType 1 (magic) one cell a bullet: "BulletID:speed:x,y,z:ex,ey,ez:bindSender(0/1):
 *   strong(0/1):relativeDirection:additionalHarmID:additionalHarm:sendTimes(a;b):sendEffects(a;b)".
 * The steps of one animation are kept in file order; so are the animations of a table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AttackTable
{
	private Dictionary<int, AttackTableInfo> m_dicTable;

	private static float F(string[] c, int i)
	{
		float v;
		if (i < c.Length && float.TryParse(c[i].Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
			return v;
		return 0f;
	}

	private static int I(string[] c, int i)
	{
		int v;
		if (i < c.Length && int.TryParse(c[i].Trim(), out v))
			return v;
		return 0;
	}

	private static Vector3 V(string s)
	{
		string[] p = s.Split(',');
		return new Vector3(F(p, 0), F(p, 1), F(p, 2));
	}

	private void Load()
	{
		m_dicTable = new Dictionary<int, AttackTableInfo>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("AttackTable"))
		{
			string[] c = line.Split('\t');
			if (c.Length < 5)
				continue;
			int tableId = I(c, 0);
			AttackTableInfo table;
			if (!m_dicTable.TryGetValue(tableId, out table))
			{
				table = new AttackTableInfo();
				table.weaponType = I(c, 1);
				m_dicTable[tableId] = table;
			}
			int aniId = I(c, 2);
			AttackAnimationInfo ani = null;
			foreach (AttackAnimationInfo a in table.AtkAniInfList)
			{
				if (a.ID == aniId)
					ani = a;
			}
			if (ani == null)
			{
				ani = new AttackAnimationInfo();
				ani.ID = aniId;
				table.AtkAniInfList.Add(ani);
			}
			ani.ComboInfoList.Add(ReadCombo(c, 3));
		}
	}

	private static AttackAnimationInfo.ComboInfo ReadCombo(string[] c, int n)
	{
		int attackType = I(c, n + 1);
		const int FIELDS = 23;
		AttackAnimationInfo.ComboInfo combo;
		if (attackType == 1)
		{
			AttackAnimationInfo.ComboInfoMagicWeapon magic = new AttackAnimationInfo.ComboInfoMagicWeapon();
			List<AttackAnimationInfo.ComboInfoMagicWeapon.BulletData> bullets = new List<AttackAnimationInfo.ComboInfoMagicWeapon.BulletData>();
			for (int i = n + FIELDS; i < c.Length; i++)
			{
				if (c[i].Trim().Length > 0)
					bullets.Add(ReadBullet(c[i].Trim()));
			}
			magic.bulletData = bullets.ToArray();
			combo = magic;
		}
		else
		{
			AttackAnimationInfo.ComboInfoSwordWeapon sword = new AttackAnimationInfo.ComboInfoSwordWeapon();
			sword.ColliderPart1 = I(c, n + FIELDS);
			sword.ColliderPart2 = I(c, n + FIELDS + 1);
			sword.ColliderPart3 = I(c, n + FIELDS + 2);
			combo = sword;
		}
		combo.id = I(c, n);
		combo.AttackType = attackType;
		combo.AttackID = I(c, n + 2);
		combo.AttackValue = F(c, n + 3);
		combo.EnergyGet = F(c, n + 4);
		combo.AttackShakeID = I(c, n + 5);
		combo.TimeScaleID = I(c, n + 6);
		combo.WeaponMaterial = I(c, n + 7);
		combo.HForce = F(c, n + 8);
		combo.VForce = F(c, n + 9);
		combo.CloseAttackTime = F(c, n + 10);
		combo.StartIgnorTime = F(c, n + 11);
		combo.MinWuDi = F(c, n + 12);
		combo.MaxWuDi = F(c, n + 13);
		combo.AniShakeID = I(c, n + 14);
		combo.shakeStartTime = F(c, n + 15);
		combo.TimeChange = I(c, n + 16);
		combo.TimeChangeStart = F(c, n + 17);
		combo.RotateSpeed = F(c, n + 18);
		combo.FollowType = I(c, n + 19);
		combo.RotateType = I(c, n + 20);
		combo.StartRotateTime = F(c, n + 21);
		combo.EndRotateTime = F(c, n + 22);
		return combo;
	}

	private static AttackAnimationInfo.ComboInfoMagicWeapon.BulletData ReadBullet(string cell)
	{
		string[] p = cell.Split(':');
		AttackAnimationInfo.ComboInfoMagicWeapon.BulletData b = new AttackAnimationInfo.ComboInfoMagicWeapon.BulletData();
		b.BulletID = I(p, 0);
		b.BulletSpeed = F(p, 1);
		if (p.Length > 2)
			b.SendPosition = V(p[2]);
		if (p.Length > 3)
			b.SendEuler = V(p[3]);
		b.IsBindSender = I(p, 4) != 0;
		b.IsStrongAttack = I(p, 5) != 0;
		b.RelativeDirectionType = I(p, 6);
		b.AdditionalHarmID = I(p, 7);
		b.AdditionalHarm = F(p, 8);
		string[] times = p.Length > 9 ? p[9].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[] { "0" };
		string[] effects = p.Length > 10 ? p[10].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
		b.SendTime = new float[times.Length];
		b.SendEffect = new int[times.Length];
		b.EffectPos = new Vector3[times.Length];
		b.EffectEuler = new Vector3[times.Length];
		for (int i = 0; i < times.Length; i++)
		{
			b.SendTime[i] = F(times, i);
			b.SendEffect[i] = I(effects, i);
			b.EffectPos[i] = b.SendPosition;
			b.EffectEuler[i] = b.SendEuler;
		}
		return b;
	}

	/// <summary>
	/// The attack table with id, null when there is none.
	/// </summary>
	public AttackTableInfo getAttackInfo(int id)
	{
		if (m_dicTable == null)
			Load();
		AttackTableInfo info;
		return m_dicTable.TryGetValue(id, out info) ? info : null;
	}

	/// <summary>
	/// The index-th attack animation of table id, null when there is none.
	/// </summary>
	public AttackAnimationInfo getAttackAniInfo(int id, int index)
	{
		AttackTableInfo info = getAttackInfo(id);
		if (info == null || index < 0 || index >= info.AtkAniInfList.Count)
			return null;
		return info.AtkAniInfList[index];
	}
}
