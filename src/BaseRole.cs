/*
 * Holds shared character data and the smaller scene helpers used around characters. BaseRole keeps
 * health, mana and combat ranges, a long used as a set of bit flags, and movement setters that
 * write to the motor. Each setter first checks a Can* gate, and all of these gates currently
 * return true. EnemyArea switches its listed objects and its children on when a collider tagged
 * Player enters its trigger and off when it leaves. EnemyConfig gathers name and path constants.
 * FloatingHealthbar places a GUI texture bar above a target and shortens it as health drops.
 */
using UnityEngine;
using System.Collections.Generic;

#region BaseRole
/// <summary>
/// 角色基类，主要用于游戏中所有角色的基类，持有所有此类型的特性
/// </summary>
public class BaseRole : MonoBehaviour
{
    //对象类型
    public const int NPC_ID = 10000;
    public const int MONSTER_ID = 30000;
    public const int nMaxID = 100000; //人物最大ID

    public bool bInMovie = false;   //是否在电影状态

	public string className = "Role";
 
	public bool 	bActive 		= true;
	/// <summary>
	/// The default ID equals MONSTER_ID.
	/// </summary>
	private int 	_nID 			= MONSTER_ID; //人物对象数据库ID
	public float 	maxHealth 		= 500f;
	public float 	curHealth 		= 500f;
	public float 	maxMana 		= 100f;
	public float 	curMana 		= 100f;
	
	public float 	regenerateSpeed = 0.0f;
	public float 	viewRange 		= 15f; 	// can see target at this range
	public float 	attackInterval	= 4f;	//攻击频率 Internal in seconds. set to 0 for continual fire.
	public float 	attackRange 	= 2f; 	//攻击范围 Distance from target before attack

	public float 	hpBarHeight 	= 1f; 	// for enemies
	public bool 	invincible 		= false;
	
	public bool 	Dead 			= false;
	
	/// <summary>
	/// Bit flags: any number of states can be set at once, and they are changed only through
	/// SetState and ClrState or the State setter.
	/// </summary>
	private long _state 			= 0; //角色当前状态 
	
	public BaseMovementMotor motor;
	public MobAnimation mobAni; //角色当前动画

	public bool bRagdoll = false; //当前是否是布娃娃

	//角色的部件
	public RoleChildren roleChildren = new RoleChildren();
		
	#region 角色活动状态设置 
	public long State
	{
		get{ return _state; }
		set{ _state = value; }
	} 
	// 对象ID
	public int ID
    {
        get{ return _nID; }
		set{ _nID = value; }
    }
	#endregion

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    #region 频繁调用的虚函数
    //频繁调用的虚函数 begin

    /// <summary>
	/// 变换颜色.
	/// </summary>
	/// <param name='col'>
	/// Col.
	/// </param>
	public virtual void ChangeColor(Color col)
	{
	}
    /// <summary>
    /// 设置布娃娃为Sleep
    /// </summary>
    public virtual void SetRagdollSleep()
    {
    }
    //频繁调用的虚函数 end
    #endregion
	//====================================
	// 重要函数
	//====================================
	#region 角色状态改变及应用
	//测试端状态有效
	public bool TestState( long state )
	{
		// Every bit of the argument must be set: with state 0b101, TestState(0b001) is true and
		// TestState(0b011) is false. An argument of 0 always passes.
		if( (_state&state) == state )
			return true;
		return false;
	}
	
	//设置状态
	public void SetState( long state )
	{
		_state |= state;
	}
	
	//清除状态
	public void ClrState( long state )
	{
		// Clears only the given bits; for example ClrState(0b001) turns 0b101 into 0b100.
		_state &= ~state;
	}
	
	// Role ragdoll
	public virtual void ChangeRagdoll( bool toRagdoll )
	{
	}
	
	/// <summary>
	/// These gates always return true here, so the movement setters below pass their values through
	/// unchanged.
	/// </summary>
	public bool CanAutoMove()
	{
		return true;
	}	
	
	public bool CanTurn()
	{
		return true;
	}	
	
	public bool CanBeForce()
	{
		return true;
	}	

	public bool CanProAI()
	{
		return true;
	}	

	public bool CanAttack()
	{
		return true;
	}
	
	public bool CanAni()
	{
		return true;
	}

    public virtual void processAddPhyBuff(long id)
    {

    }
	#endregion
	
	#region 移动接口函数
	public void SetFacingDir( Vector3 dir )
	{
		if( !CanTurn() )
			dir = Vector3.zero;
		
		// motor must be assigned before any movement setter is called, because each one writes to
		// it directly.
		motor.facingDirection = dir;
	}

	public void SetMoveDir( Vector3 dir )
	{
		if( !CanAutoMove() )
			dir = Vector3.zero;
		
		motor.movementDirection = dir;
	}
	
	public void SetForeMoveDir( Vector3 force, Vector3 damp  )
	{
		// One gate zeroes both the force and the damping together, so a role that cannot be forced
		// never keeps a leftover damping value.
		if( !CanBeForce() )
		{
			damp = Vector3.zero;
			force = Vector3.zero;
		}
		
		motor.forceDampAcc = damp;
		motor.forceMoveDir = force;
	}
	#endregion
}
#endregion

#region enemyArea
public class EnemyArea : MonoBehaviour
{

	public string className = "EnemyArea";
	//存储在此空间内的怪物
	public List<GameObject> affected = new List<GameObject>();
	
	private void Start() 
	{
		// Everything in the area starts inactive until the player enters.
		StartCoroutine(ActivateAffected(false));
	}
	#region  对象进入和离开
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			StartCoroutine(ActivateAffected(true));
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			StartCoroutine(ActivateAffected(false));
		}
	}
	#endregion
	/// <summary>
	/// Changes one object per frame by yielding after each one, so large areas do not cause a
	/// spike. Null entries are skipped without waiting a frame. Nothing stops a coroutine that is
	/// already running, so an exit soon after an entry leaves both walking the lists, and whichever
	/// reaches an object last decides its state.
	/// </summary>
	protected System.Collections.IEnumerator ActivateAffected(bool state)
	{
		foreach (GameObject go in affected)
		{
			if (go == null) 
			{
			}
			else 
			{
				go.SetActiveRecursively(state);
				yield return null;
			}
		}
		// Direct children of the area are switched as well as the listed objects.
		foreach (Transform tr in transform)
		{
			tr.gameObject.SetActiveRecursively(state);
			yield return null;
		}

	}
}
#endregion

#region EnemyConfig
/// <summary>
/// 野蛮人对象基本配置文件
/// </summary>
public class EnemyConfig
{
	public const string ROLE				= "Role";
	public const string MONSTER				= "Monster";
	public const string PET                 = "Pet";    // 宠物
    public const string PLAYER              = "Player"; // 玩家
    public const string COMRADE             = "Comrade";// 战友
	public const string NPC                 = "Npc";    // NPC
	
    public const string PATROL_AREAS 		= "Patrol";
    public const string ENEMY_PATROL_PREF 	= "Prefabs/Mob/PatrolRoute/";
    public const string MOBSPAWN 			= "MobSpawn";
    public const string SPAWNMANAGER		= "SpawnAdmin";
    public const string ENEMY_MESH_PATH 	= "Prefabs/Mob/Mesh/";
    public const string NPC_MESH_PATH 		= "Prefabs/NPC/";
    public const string ROLEPART_MESH_PATH	= "Prefabs/RoleParts/";
    public const string ENEMY_MESH_NAME 	= "MobMesh";
    public const string ENEMY_RAGDOLL_MESH_PATH = "Prefabs/Mob/Mesh_Ragdoll/";
    public const string ENEMY_RAGDOLL_OB_PATH 	= "EnemyRagdoll";
	public const string ENEMY_PHY_GO		= "_phy";
	public const string CLONE_NAME			= "(Clone)";
    public const string HP_BAR_NAME 		= "HPBar";
    public const string HP_BAR_PREFAB 		= "Prefabs/Mob/HPGUI";
    public const string MAGIC_LAUNCHER 		= "MagicLauncher";
    public const string ACTIVE_RADIUS 		= "ActiveRadius";

    public const string RAGDOLL_POINT  = "Bip01";
    public const string RAGDOLL_POINT_1 = "Bip001";
    public const string CHEST_BONE_NAME= "Bone001";
    
    public const string SEL_EFFECT_PATH 	= "Prefabs/Effect/Flag"; 	//怪物选中特效的路径
    public const string SEL_EFFECT_NAME 	= "SelectEffect"; //怪物选中特效的名
    
    //对象机关骨骼列表	_BEGIN
    public const string BONE_HEAD_NAME 		= "Bip03 Head";
	public const string BONE_HEAD_NAME_1	= "Bip01 Head";
    public const string BONE_TONGUE_NAME 	= "Bone186";
    public const string BONE_FOOT_NAME 		= "Bip01 Footsteps";
	//对象机关骨骼列表	_END
	
    public const string REAL_MESH_NAME 		= "RealMesh";
    public const string SPAWN_FLAG_NAME 	= "Flag";   //刷怪之前的标记物体名称
    public const string PHY_GO_NAME 		= "Phy";
    public const string RAGDOLL_GO_NAME 	= "Ragdoll";
    
    public const string OPERABLE_PATH 		= "Prefabs/Operable/";   		//可操作对象的路径
	public const string ORGAN_EFFECT_PATH	= "Prefabs/Operable/Effect/";	//机关受击时候的粒子 路径
	public const string OPERABLE_SOULBALL_PATH = "Prefabs/Operable/SoulBall/";	//灵魂球的预制
	public const string SOUL_BALL_NAME 		= "SoulBall";		//给灵魂球命名
}
#endregion

#region EnemyMaker
/// <summary>
/// 野蛮人角色配置
/// 创建对象
/// </summary>
public class EnemyMaker : MonoBehaviour 
{
}
#endregion

#region FloatingHealthbar
public class FloatingHealthbar : MonoBehaviour 
{   
	public Transform HPTarget;  //血条跟随的目标
	public string className = "FloatingHealthbar";
    public GameObject HPfabbie;
    private GameObject HPGUI;
    private float healthGUIWidth;
    private MobCharacter mobChr;

    private void Start() 
    {
        // The bar is created at the centre of the viewport, and its full pixel width is recorded
        // so it can be scaled down later.
        HPGUI = LoadMachine.InstantiateObject(HPfabbie, new Vector3(0.5f, 0.5f, 0), Quaternion.identity) as GameObject;
        healthGUIWidth = HPGUI.guiTexture.pixelInset.width;
        // Health comes from a MobCharacter on the parent object, so the bar must be a child of the
        // mob.
        mobChr = transform.parent.transform.GetComponent<MobCharacter>();
	}
	
	void Update ()
    {
        Camera cam = FindCamera();
        //是否在摄像机前面显示血条
        Vector3 v = HPTarget.transform.position - cam.transform.position;
		
        float fCamMonDis = Vector3.Distance(HPTarget.transform.position, cam.transform.position);
        //距离超过25 血条不显示
        if (fCamMonDis > 25f || Vector3.Dot(v, cam.transform.forward) <= 0f)
        {
            if (HPGUI.active)
                HPGUI.SetActiveRecursively(false);
        }
        else
        {
            if (!HPGUI.active)
                HPGUI.SetActiveRecursively(true);
        }
        
        // A positive dot product means the target is in front of the camera, so the bar is not
        // moved to a mirrored point when the target is behind it.
        float dot = Vector3.Dot(v, cam.transform.forward);
        if (dot > 0f)
        {
            //位置发生变化
            Vector3 pos = cam.WorldToViewportPoint(HPTarget.transform.position + Vector3.up * mobChr.hpBarHeight);

            // Width follows the health ratio: 125 of 500 health gives 0.25, so the bar spans a
            // quarter of its full width.
            float dp = mobChr.curHealth / mobChr.maxHealth;
            // At zero health the component disables itself and stops updating, and the bar stays
            // at zero width.
            if (dp == 0)
                enabled = false; //如果怪物死亡之后就不需要显示血条了
            
            Rect rect = HPGUI.guiTexture.pixelInset;
            rect.xMax = rect.xMin + (healthGUIWidth * dp);
            HPGUI.guiTexture.pixelInset = rect;
            HPGUI.transform.position = pos;
        }
    }
    
    public Camera FindCamera()
    {
        // A Camera on this object is preferred; otherwise Camera.main is used.
        if (camera)
            return camera;
        else
            return Camera.main;
    }
}
#endregion
