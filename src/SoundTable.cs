/*
 * The sound table (GameData.Instance.soundTable): sound id -> the Resources path of its clip, from
 * Resources conf/SoundTable (one sound a line: id, tab, path; empty lines and lines starting with
 * # or // are skipped). initialize loads it once; later calls do nothing. getSoundsInfo loads it
 * on first use too.
 */
using System.Collections.Generic;

public class SoundTable
{
	private Dictionary<int, SoundsInfo> m_dicSound;

	public void initialize()
	{
		if (m_dicSound != null)
			return;
		m_dicSound = new Dictionary<int, SoundsInfo>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("SoundTable"))
		{
			string[] c = line.Split('\t');
			int id;
			if (c.Length < 2 || !int.TryParse(c[0].Trim(), out id))
				continue;
			SoundsInfo info = new SoundsInfo();
			info.id = id;
			info.path = c[1].Trim();
			m_dicSound[id] = info;
		}
	}

	/// <summary>
	/// The row of sound id, null when the table does not have it.
	/// </summary>
	public SoundsInfo getSoundsInfo(int id)
	{
		initialize();
		SoundsInfo info;
		return m_dicSound.TryGetValue(id, out info) ? info : null;
	}
}
