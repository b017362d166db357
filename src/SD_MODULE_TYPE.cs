/// <summary>
/// Scene-data modules of the script runner (GameData.Instance.ScrMan.Exec) that code sends with a
/// record: SDMT_SPAWN_MONSTER (12) spawns the monster of an SDM_SpawnMonster.SD_SpawnMonster
/// record (or of the record or spawn point whose id is given).
/// </summary>
public enum SD_MODULE_TYPE
{
	SDMT_NONE = 0,
	SDMT_SPAWN_MONSTER = 12,
}
