/*
 * The player's missions: the accepted ones (accMisList, each with its table row and whether it is
 * complete), accepting, completing and the state of a mission.
 */
using System.Collections.Generic;

public class ModMission : Module
{
	public class AccMisInfo
	{
		public int ID;
		public MissionInfo MisInfo;
		public bool Complete = false;
	}

	public List<AccMisInfo> accMisList = new List<AccMisInfo>();
	private List<int> m_lstDone = new List<int>();

	public ModMission(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_MISSION;
	}

	private AccMisInfo Find(int id)
	{
		foreach (AccMisInfo a in accMisList)
		{
			if (a.ID == id)
				return a;
		}
		return null;
	}

	public bool AcceptMission(int id)
	{
		if (Find(id) != null || m_lstDone.Contains(id))
			return false;
		AccMisInfo a = new AccMisInfo();
		a.ID = id;
		a.MisInfo = GameData.Instance.RoleData.GetMissionInfo(id);
		accMisList.Add(a);
		return true;
	}

	public MissionState GetMissionState(int id)
	{
		if (m_lstDone.Contains(id))
			return MissionState.MS_Completed;
		if (Find(id) != null)
			return MissionState.MS_Doing;
		return MissionState.MS_UnAccept;
	}
}
