/*
 * The scene-data modules of the script runner: the records that a module reads by id (the monster
 * spawn records of Resources conf/ScriptData/Spawn_Monster_Data, loaded on first use).
 * SD_ToDo_Type names the modules by their runner numbers (SP: spawn a monster).
 */
public class SDM_Manager
{
	public enum SD_ToDo_Type
	{
		NONE = SD_MODULE_TYPE.SDMT_NONE,
		SP = SD_MODULE_TYPE.SDMT_SPAWN_MONSTER,
	}

	private SDM_SpawnMonster m_cSpawnMonster;

	public SDM_SpawnMonster SpawnMonster
	{
		get
		{
			if (m_cSpawnMonster == null)
			{
				m_cSpawnMonster = new SDM_SpawnMonster();
				m_cSpawnMonster.ReadData();
			}
			return m_cSpawnMonster;
		}
	}
}
