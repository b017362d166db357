/*
 * A spawn point placed in a level. Its SpawnInfo says what to create there (object type id from
 * the monster/NPC tables, organisation, patrol route, area, behaviour tree, hatred rule and birth
 * behaviour) and where (position, rotation and forward, taken from the point's transform). The
 * role manager finds points by ID (GetSpawnInfoByID) to rebuild saved objects, and Spawn creates
 * the object through SceneManager.RoleMan.CreateRoleGO.
 */
using UnityEngine;

public class GameObjSpawn : MonoBehaviour
{
    public enum SpawnType
    {
        MONSTER = 0,
        NPC = 1,
        OPERABLE = 2
    }

    /// <summary>
    /// A value record, so each copy (a role's SpawnInfo, a save record) stays independent.
    /// </summary>
    public struct SpawnInfo
    {
        public int ID;
        public SpawnType SType;
        public int ObjectType;
        public ORG_TYPE orgType;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 forward;
        /// <summary>
        /// Name of the patrol route object the spawned monster walks (BevNodePatrolRoute).
        /// </summary>
        public string partroName;
        public string areaName;
        public Role parentRole;
        public int spawnManID;
        public int bevTreeID;
        public int hatredRuleID;
        public int BornBev;
    }

    // Designer settings of the point; Awake copies them into spawnInfo.
    public int ID;
    public SpawnType SType = SpawnType.MONSTER;
    public int ObjectType;
    public ORG_TYPE orgType = ORG_TYPE.OT_MONSTER;
    public string partroName = "PatrolRoute1";
    public string areaName = string.Empty;
    public int bevTreeID;
    public int hatredRuleID;
    public int BornBev;

    public SpawnInfo spawnInfo;

    void Awake()
    {
        Refresh();
        SceneManager.RoleMan.RegisterSpawn(this);
    }

    /// <summary>
    /// Copies the point's settings and its current transform into spawnInfo.
    /// </summary>
    public void Refresh()
    {
        spawnInfo.ID = ID;
        spawnInfo.SType = SType;
        spawnInfo.ObjectType = ObjectType;
        spawnInfo.orgType = orgType;
        spawnInfo.position = transform.position;
        spawnInfo.rotation = transform.rotation;
        spawnInfo.forward = transform.forward;
        spawnInfo.partroName = partroName;
        spawnInfo.areaName = areaName;
        spawnInfo.bevTreeID = bevTreeID;
        spawnInfo.hatredRuleID = hatredRuleID;
        spawnInfo.BornBev = BornBev;
    }

    public void Spawn()
    {
        Refresh();
        SceneManager.RoleMan.CreateRoleGO(spawnInfo, true);
    }

    /// <summary>
    /// The point in this level with the given ID, or null.
    /// </summary>
    public static GameObjSpawn FindByID(int id)
    {
        Object[] all = FindObjectsOfType(typeof(GameObjSpawn));
        for (int i = 0; i < all.Length; i++)
        {
            GameObjSpawn spawn = all[i] as GameObjSpawn;
            if (spawn != null && spawn.ID == id)
            {
                return spawn;
            }
        }
        return null;
    }
}
