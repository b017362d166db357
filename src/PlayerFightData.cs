/*
 * The player's fight timings (Singleton<PlayerFightData>): how long the weapon stays drawn after
 * the last attack, the roll's timings, and how long putting a weapon away takes for each weapon
 * type. Read from Resources conf/PlayerFightData when present ("key<tab>value" lines; the weapon
 * types as "CloseWeaponTime<tab>type<tab>seconds"), else the defaults below.
 */
using System.Collections.Generic;
using System.Globalization;

public class PlayerFightData : Singleton<PlayerFightData>
{
	/// <summary>
	/// Seconds the weapon stays drawn in the attack idle before it is put away.
	/// </summary>
	public float WeaponStayTime = 5f;

	/// <summary>
	/// Seconds after a roll's start when it may go back to idle.
	/// </summary>
	public float RollBackTime = 0.5f;

	/// <summary>
	/// Seconds after a roll's start from which the next input is taken.
	/// </summary>
	public float RollCheckInputTime = 0.3f;

	private float m_fDefaultCloseWeaponTime = 0.5f;
	private Dictionary<int, float> m_dicCloseWeaponTime = new Dictionary<int, float>();

	public PlayerFightData()
	{
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("PlayerFightData"))
		{
			string[] c = line.Split('\t');
			if (c.Length < 2)
				continue;
			string key = c[0].Trim();
			float v;
			if (key == "CloseWeaponTime" && c.Length >= 3)
			{
				int type;
				if (int.TryParse(c[1].Trim(), out type) && float.TryParse(c[2].Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
					m_dicCloseWeaponTime[type] = v;
				continue;
			}
			if (!float.TryParse(c[1].Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
				continue;
			switch (key)
			{
				case "WeaponStayTime": WeaponStayTime = v; break;
				case "RollBackTime": RollBackTime = v; break;
				case "RollCheckInputTime": RollCheckInputTime = v; break;
				case "CloseWeaponTime": m_fDefaultCloseWeaponTime = v; break;
			}
		}
	}

	/// <summary>
	/// Seconds the put-away of a weapon of weaponType takes.
	/// </summary>
	public float GetCloseWeaponTime(int weaponType)
	{
		float t;
		if (m_dicCloseWeaponTime.TryGetValue(weaponType, out t))
			return t;
		return m_fDefaultCloseWeaponTime;
	}
}
