/*
 * Drives one enemy mob. Each Update it does these steps in turn: it keeps the hidden physics root
 * on the ragdoll, places the selection marker, finishes scripted moves and turns, counts down to
 * attacks, runs the death timer and resolves pending hits. Attack queues an AtkInfo entry, and
 * ProcessAtkInfo applies it about a second later if the player is still in range at that moment.
 * Body parts are reached through roleChildren slots. SetChildrenGameObj fills those slots, and
 * ChangeRagdoll swaps them between the animated physics root and a loaded ragdoll. Init must run
 * before Update, BeAttacked or any attack, because it caches the player and creates phyPro.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using NS_RoleBaseFun;

public class MobCharacter : BaseRole
{
	public const int ATTACK_DESIRE_CRITICAL = 100;
	public const float ATTACK_DESIRE_INCREASE = 0.1f;
	
	public string realMeshName;
	public MobMousePro mobMouPro;
	public bool bSelected;
	
	public PhyAniPro phyPro;
	public string className_mc = "MobCharacter";
	public GameObjSpawn mobSpawn;
	
	/// <summary>
	/// Seconds left before the next attack. Update attacks only on a frame where this is exactly
	/// zero.
	/// </summary>
	private float _atkTimer;
	private bool _attacking;
	private float _dieTime;
	private float _attackDesire;
	private Transform player;
	private Player pm;


    public int SkillCount;
    public int[] Skill;

    public float LastAtkTime
	{
		set{ _atkTimer = value; }
		get{ return _atkTimer; }
	}
	public bool Attacking
	{
		set{ _attacking = value; }
		get{ return _attacking; }
	}
	
	public float AttackDesire
	{
		set{ _attackDesire = value; }
		get{ return _attackDesire; }
	}
	//atk info
	public class AtkInfo
	{
		/// <summary>
		/// One pending hit. Once time reaches zero, ProcessAtkInfo passes hpValue to the player's
		/// OnAttacked if the player is within distance, unless the type is AET_FIRE_BALL.
		/// </summary>
		public EnemySkill.ATK_EFFECT_TYPE atkInfoType;
		public float time;
		public float hpValue;
		public float distance;
		public EnemySkill eskill;
	}
	/// <summary>
	/// Attack appends to this list and ProcessAtkInfo removes entries from it. Die clears it, so
	/// queued hits never land after death.
	/// </summary>
	List<AtkInfo> _atkInfo = new List<AtkInfo>();
	void Awake()
	{
		_atkInfo.Clear();

	}
	/// <summary>
	/// Caches the main role's transform and the current Player, then finds mobAni and creates
	/// phyPro. If no main role object exists, player and pm stay null.
	/// </summary>
	public void Init(int aiType, string prName)
	{
		GameObject go = Singleton<ActorManager>.GetInstance().GetObject ((uint)ROLE_TYPE.RT_MAIN);
		if(go != null)
		{
			player = go.transform;
			pm = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
		}
        
		

		CheckMobAni();
		phyPro = new PhyAniPro();

	}
	void Update()
	{
		//deal with ragdoll
		if(bRagdoll){
			// While in ragdoll, the physics root is hidden, but it still gives the position for
			// GetPos, the selection marker and distance checks.
			phyPro.ProcessGrasp();
			Transform chestBone = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST_R);
			if( chestBone!=null ){
				
				GameObject rootBeforeRag = roleChildren.GetGoByType(RoleChildType.RCT_MONSTER_PHY);
				GameObject ragdoll = roleChildren.GetGoByType(RoleChildType.RCT_RAGDOLL);
				// The sum reduces to the chest bone's position, so the physics root is placed
				// exactly on the ragdoll's chest.
				rootBeforeRag.transform.position = ragdoll.transform.position + (chestBone.transform.position - ragdoll.transform.position);
				
				UpdateRagdollPosition(ragdoll);
			}
		}
		ProcessSelEffect();
		
		if (bInMovie)
		{
			ProcessMove();
			ProcessTurn();
		}
		// Suppose attackInterval is 2. The timer counts down each frame until it goes below zero.
		// The next frame clamps it to 0, and the frame after that attacks and resets it to 2.
		if(_attacking == true && CanAttack() == true)
		{
			if(_atkTimer == 0.0f)
			{
				Attack();
				_atkTimer = attackInterval;
			}
			else if(_atkTimer > 0.0f)
			{
				_atkTimer -= Time.deltaTime;
			}
			else
			{
				_atkTimer = 0.0f;
			}
		}
		//die
		if(_dieTime > 0.0f)
		{
			// Die sets this to 40, so ProcessDie destroys the mob 40 seconds after death.
			_dieTime -= Time.deltaTime;
			if(_dieTime <= 0.0f)
			{
				ProcessDie();
			}
		}
		//deal with the attack info	
		ProcessAtkInfo();	
	}

	public void CheckMobAni()
	{
		if(mobAni == null)
		{
			Transform mobMesh = roleChildren.GetTransformByType(RoleChildType.RCT_MOB_MESH);
			if(mobMesh != null)
			{
				mobAni = mobMesh.transform.GetComponent<MobAnimation>();
			}
		}
	}
    /// <summary>
    /// Reads pm and player, which Init caches. A skill is refused while the player has no HP, when
    /// it costs more mana than the mob has, or when the mob is out of the skill's range.
    /// </summary>
    private bool CanUseSkill(EnemySkill skill)
    {
        
        if (pm.m_cCharacter.HP <= 0)
        {
            return false;
        }
        if (skill.MpNeed > curMana)
        {
            return false;
        }
        // Both range bounds are inclusive. With MinDistance 2 and MaxDistance 10, distances of 2
        // and 10 pass and 10.5 fails.
        float a = Vector3.Distance(this.GetPos(), player.position);
        if ((skill.MaxDistance < a) || (a < skill.MinDistance))
        {
            return false;
        }
        return true;
    }
	public void Attack()
	{
        bool bNormalAtk = true;
        // Skills are tried in array order and the first usable one is cast. Only the first
        // SkillCount entries of Skill are read.
        if (SkillCount != 0)
        {
            for (int i = 0; i < SkillCount; ++i)
            {
                EnemySkill skill = GameData.Instance.RoleData.GetEnemySkillByIndex(Skill[i]);
                if (CanUseSkill(skill))
                {
                    mobAni.MagicAttack(skill.aniName);
                    AtkInfo aInfo = new AtkInfo();
                    aInfo.time = 1.0f;
                    aInfo.hpValue = 0;
                    aInfo.distance = skill.MaxDistance;
                    aInfo.atkInfoType = skill.atkEffectType;
                    // Whatever the skill's effect type is, the stored type ends as AET_FIRE_BALL.
                    // ProcessAtkInfo therefore never calls OnAttacked for a skill entry.
                    aInfo.atkInfoType = EnemySkill.ATK_EFFECT_TYPE.AET_FIRE_BALL;
                    aInfo.eskill = skill;
                    _atkInfo.Add(aInfo);
                    bNormalAtk = false;
                    break;
                }
            }
        }
        
        // Runs only when no skill was cast. It queues an hpValue of -100 that lands after one
        // second if the player is within 15 units at that time.
        if (bNormalAtk)
        {
            mobAni.Attack();
            AtkInfo aInfo = new AtkInfo();
            aInfo.time = 1.0f;
            aInfo.hpValue = -100;
            aInfo.distance = 15f;
            aInfo.atkInfoType = EnemySkill.ATK_EFFECT_TYPE.AET_NULL;
            aInfo.eskill = null;
            _atkInfo.Add(aInfo);
        }
	}
	public void ProcessAtkInfo()
	{
		if(_atkInfo.Count <= 0)
			return;
		// Walks backwards so RemoveAt does not shift entries that are still to be visited.
		for(int i=_atkInfo.Count-1; i>=0; --i)
		{
			AtkInfo aInfo = _atkInfo[i];
			if(aInfo.time > 0f)
			{
				aInfo.time -= Time.deltaTime;
			}
			// An expired entry is removed whether or not it hit, so each entry is checked against
			// distance once.
			if(aInfo.time <= 0f)
			{
				if(player != null)
				{
					float dis = Vector3.Distance(GetPos(), player.position);
                    if (dis <= aInfo.distance)
                    {
                        if (aInfo.atkInfoType != EnemySkill.ATK_EFFECT_TYPE.AET_FIRE_BALL)
                        {
                            Player pm = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                            if (pm != null)
                            {
                                pm.OnAttacked((int)aInfo.hpValue);
                            }
                        }
                        
                    }
				}
				_atkInfo.RemoveAt(i);
			}
		}
	}

	public void Die()
	{
		// ChangeRagdoll(false) returns early while Dead, so after this call the mob stays a
		// ragdoll until it is destroyed.
		ChangeRagdoll(true);
		_attacking = false;
		_dieTime = 40f;
		_atkInfo.Clear();

		Dead = true;
	}
	public void ProcessDie()
	{
        DestroyMob();
	}
	public void DestroyMob()
	{
		// Unity's Destroy takes effect at the end of the frame, so ClearTable still runs on this
		// frame.
		Destroy(gameObject);
		roleChildren.ClearTable();
	}
	public void SetAttackTimer(float atkTime)
	{
		_atkTimer = atkTime;
	}
	
	public void BeAttacked(AttackInfo atkInfo)
	{
		if(Dead)
		{
			return;
		}
		// The cast truncates, so 12.9 damage removes 12 health. Health is clamped at zero, but
		// Dead is not set here.
		int getHp = (int)atkInfo._damage;
		curHealth -= getHp;
		if(curHealth < 0f)
		{
			curHealth = 0f;
		}
		phyPro.SetPhyAni(atkInfo, this);
	}

	public void BeginAttack()
	{
		_attacking = true;
		// The timer starts at a full interval, so the first attack comes one interval and a frame
		// after BeginAttack.
		_atkTimer = attackInterval;
		CheckMobAni();
		mobAni.Idle();
	}
	public void EndAttack()
	{
		_attacking = false;
        
	}
	
	public Vector3 GetPos()
	{
		// Falls back to the world origin when no physics root is registered.
		Transform rootTrans = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
		if(rootTrans != null)
		{
			return rootTrans.position;
		}
		return new Vector3(0f, 0f, 0f);
	}
	
	public Transform GetMonsterTransform()
	{
		Transform rootTrans = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
		if(rootTrans != null)
		{
			return rootTrans;
		}
		return null;
	}

    public void SetSkill(int[] skill, int count)
    {
        Skill = skill;
        SkillCount = count;
    }
	public void SetDefAni(string defName)
	{
		mobAni.defaultName = defName;
	}
	
	public override void ChangeColor(Color col)
	{
		// Tints whichever mesh is visible, chosen by bRagdoll, through the material's _Color
		// property.
		GameObject mesh = null;
		if(!bRagdoll){
			mesh = roleChildren.GetGoByType(RoleChildType.RCT_REALY_MESH);
		}else{
			mesh = roleChildren.GetGoByType(RoleChildType.RCT_REALY_MESH_R);
		}
		
		mesh.renderer.material.SetColor("_Color", col);
	}
	
	public override void ChangeRagdoll (bool toRagdoll)
	{
		//control gameObj's visualability
		if(toRagdoll)
		{
			if(bRagdoll)
			{
				return;
			}
			// The ragdoll prefab is loaded by this object's name. If it is missing, the mob stays
			// in its animated form and nothing changes.
			GameObject ragdoll = ResourceLoader.Load("Prefabs/Mob/Mesh_Ragdoll/"+name, typeof(GameObject)) as GameObject;
			if(ragdoll == null)
			{
				return;
			}
			
			GameObject go = LoadMachine.InstantiateObject(ragdoll, Vector3.zero, Quaternion.identity) as GameObject;
			// Registers the ragdoll slots so that ChangeColor and Update's ragdoll tracking can
			// find them.
			SetChildrenGameObj(go, true);
			// The ragdoll gets its own MobMousePro with this ID, so clicks on it reach this mob's
			// Messenger handlers.
			if(ID < nMaxID)
			{
				MobMousePro mousePro = go.AddComponent<MobMousePro>();
				mousePro.MonsterID = ID;
			}

			go.name = name;
			go.transform.parent = transform;
			Transform realMesh = roleChildren.GetTransformByType(RoleChildType.RCT_MOB_MESH);
			// Copies the current animated pose onto the ragdoll so it starts from the mob's
			// present posture.
			RoleBaseFun.CopyTransformsRecurse( realMesh, go.transform, true);
			
			
			roleChildren.GetGoByType(RoleChildType.RCT_MONSTER_PHY).SetActiveRecursively(false);

			// bRagdoll must be set before ChangeColor, so the ragdoll mesh is the one tinted.
			bRagdoll = true;
			ChangeColor(Color.white);
		}
		else
		{
			if(!bRagdoll)
			{
				return;
			}
			if(Dead)
			{
				return;
			}
			Transform actBone = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST_R);
			// The mob faces opposite the chest bone's forward, flattened to the ground plane. The
			// direction is flipped when FaceDirInGround reports face-down.
			Vector3 face = new Vector3(-actBone.forward.x, 0, -actBone.forward.z);
			if(FaceDirInGround() == 1)
				face = -face;

			GameObject monsterPhyGo = roleChildren.GetGoByType(RoleChildType.RCT_MONSTER_PHY);
			GameObject updateRagdoll = roleChildren.GetGoByType(RoleChildType.RCT_RAGDOLL);
			monsterPhyGo.transform.rotation = Quaternion.LookRotation(face);
			monsterPhyGo.SetActiveRecursively(true);
			// Cleared before ChangeColor and StopAni, so both act on the animated mesh and mobAni.
			bRagdoll = false;
			ChangeColor(Color.white);
			if(updateRagdoll != null)
			{
				//update mob_mesh position by ragdoll
				RoleBaseFun.CopyTransformsRecurse(updateRagdoll.transform,roleChildren.GetTransformByType(RoleChildType.RCT_MOB_MESH), false); 
				Destroy(updateRagdoll);
				updateRagdoll = null;
				RemoveChildrenGameObj(true);
			}
			// Clears any pending turn or move left over from before the ragdoll.
			SetFacingDir(Vector3.zero);
			SetForeMoveDir(Vector3.zero, Vector3.zero);
			
			StopAni();
		}
	}
	public void UpdateRagdollPosition(GameObject ragdoll)
	{
		// Bip01 is looked for first, then Bip001.
		Transform bip01 = ragdoll.transform.Find("Bip01");
		if(bip01 == null){
			bip01 = ragdoll.transform.Find("Bip001");
		}
		// Moving the root also carries its child bone along. The second assignment puts the bone
		// back at that spot, so the root jumps onto the bone and the bone does not move.
		ragdoll.transform.position = bip01.position;
		bip01.transform.position = ragdoll.transform.position;
	}
	
	public void SetForceToRagdoll( Vector3 force, RoleChildType childType )
	{
		Transform trans = roleChildren.GetTransformByType(childType);
		// Force is applied only if the slot has a registered transform.
		if(trans)
			trans.rigidbody.AddForce( force );
	}
	
	public void SetGravityToRagdoll( bool bGravity )
	{
		RoleBaseFun.SetGravityToRigid(this.transform, bGravity);
	}
	
	public override void SetRagdollSleep ()
	{
		RoleBaseFun.SetRigidSleep(this.transform);
	}
	
	public void StopAni()
	{
		if(bRagdoll){
			//rag doll shut off
			SetRagdollSleep();
		}else{
			mobAni.StopAni();
		}
	}
    void OnEnable()
    {
        // Every mob receives each broadcast, so each handler compares the id with its own ID.
        // OnDisable removes these same four listeners.
        Messenger<int>.AddListener("MouseFocus", MouseFocus);
        Messenger<int>.AddListener("UnMouseFocus", UnMouseFocus);
        Messenger<int>.AddListener("LButtonDown", LButtonDown);
        Messenger<int>.AddListener("RButtonDown", RButtonDown);
    }
    void OnDisable()
    {
        Messenger<int>.RemoveListener("MouseFocus", MouseFocus);
        Messenger<int>.RemoveListener("UnMouseFocus", UnMouseFocus);
        Messenger<int>.RemoveListener("LButtonDown", LButtonDown);
        Messenger<int>.RemoveListener("RButtonDown", RButtonDown);
	}
    public void MouseFocus(int id)
    {
        if (id != ID)
            return;
    }
    public void UnMouseFocus(int id)
    {
        if (id != ID)
            return;
    }
    public void LButtonDown(int id)
    {
        if (id != ID)
            return;
        // Passes 1 to the player's OnMouseClick. RButtonDown passes 0.
        pm.OnMouseClick(1);
    }
    public void RButtonDown(int id)
    {
        if (id != ID)
            return;
		GameObject pmCurMob = null;
		if(pm != null){
			pmCurMob = (GameObject)pm.CurrentMob;
		}
		// The marker is shown only when the player's current mob is a different object. It is
		// reused if a child named SelectEffect already exists, and built from the Flag prefab
		// otherwise.
		if(pm != null && pmCurMob != gameObject){
			Transform tr = transform.Find("SelectEffect");
	        if (tr == null)
	        {
	            string path = "Prefabs/Effect/Flag";
	            UnityEngine.Object obj = ResourceLoader.Load(path, typeof(GameObject));
	            GameObject go = LoadMachine.InstantiateObject(obj, transform.position, Quaternion.identity) as GameObject;
	            go.name = "SelectEffect";
	            go.transform.parent = transform;
				// Places the marker hpBarHeight plus 0.5 above the physics root.
				go.transform.position = new Vector3(GetPos().x, GetPos().y + hpBarHeight + 0.5f, GetPos().z);
	            tr = go.transform;
	        }
	        else
	        {
	            tr.gameObject.SetActiveRecursively(true);
	        }
	        bSelected = true;
		}
		
		if(pm == null) return;
		// Always retargets the player to this mob, even when it is already the current mob.
		pm.CurrentMob = gameObject;
        pm.OnMouseClick(0);
    }
    public void ProcessSelEffect()
    {
        Transform mcTr = transform.Find("SelectEffect");
        GameObject pmCurMob = null;
        if (pm != null)
        {
            pmCurMob = (GameObject)pm.CurrentMob;
        }
        // Hides the marker once the player has targeted another mob. While the mob stays selected,
        // the marker follows the physics root's position and rotation.
        if (mcTr != null && pm != null && pmCurMob != gameObject)
        {
            mcTr.gameObject.SetActiveRecursively(false);
            bSelected = false;
        }
        if (bSelected && mcTr != null)
        {
            Vector3 cenPos = new Vector3(0, hpBarHeight + 0.5f, 0);
			Transform phyTran = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
            mcTr.transform.position = phyTran.position + cenPos;
            mcTr.transform.rotation = phyTran.rotation;
        }
    }
    public void SetPos(Vector3 pos, Quaternion rota)
    {
        Transform tran = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
        tran.position = pos;
        tran.rotation = rota;
        // When in ragdoll, the ragdoll root is moved to the same pose as the physics root.
        if (bRagdoll)
        {
			Transform ragdollTran = roleChildren.GetTransformByType(RoleChildType.RCT_RAGDOLL);
            ragdollTran.position = pos;
            ragdollTran.rotation = rota;
        }
    }
	#region MovieAsk To MoveTo a Point
	public void Move(Vector3 aimPos, float speed)
	{
		// Sets the motor's RotationDamp to 0.1, the value of ATTACK_DESIRE_INCREASE, and its
		// walking speed.
		motor.RotationDamp = ATTACK_DESIRE_INCREASE;
		motor.walkingSpeed = speed;
		Transform transCh = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
		Vector3 fDir = (aimPos - transCh.position);
		// The height difference is dropped, so the mob turns and moves only in the horizontal
		// plane.
		fDir.y = 0;
		float dis = fDir.magnitude;
		fDir = fDir/dis;
		SetFacingDir(fDir);
		SetMoveDir(fDir);
		
		moveAimPos = aimPos;
		bMoving = true;
	}
	private Vector3 moveAimPos;
	private bool bMoving;
	private Vector3 faceAimDir;
	private bool bTurning;
	public void WalkInMoive( Vector3 aimPos)
	{
		Move(aimPos, 1);
		PlayAniByActionNum(ACTION_INDEX.AN_WALK);
	}
	public void RunInMoive(Vector3 aimPos)
	{
		Move(aimPos, 3);
		PlayAniByActionNum(ACTION_INDEX.AN_RUN);
	}

	/// <summary>
	/// The direction is normalized here. ProcessTurn ends the turn once the mob faces it.
	/// </summary>
	public void Turn(Vector3 aimDir)
	{
		motor.RotationDamp = ATTACK_DESIRE_INCREASE;
		aimDir = aimDir/aimDir.magnitude;
		faceAimDir = aimDir;
		SetFacingDir(aimDir);
		bTurning = true;
		PlayAniByActionNum(ACTION_INDEX.AN_WALK);
	}
	
	public void ProcessTurn()
	{
		if(!bTurning) return ;
		Transform trans = roleChildren.GetTransformByType(RoleChildType.RCT_MONSTER_PHY);
		Vector3 face = faceAimDir.normalized;
		float br = Vector3.Dot(face, trans.right);
		float bf = Vector3.Dot(face, trans.forward);
		float rotDam = 0;
		if(bf > 0){
			rotDam = motor.RotationDamp;
		}
		// This check needs bf greater than 0, so a target behind the mob never ends the turn. With
		// a damp of 0.1, a target 5 degrees off forward gives br of about 0.087, which ends the
		// turn.
		if(br < rotDam && br > -rotDam)
		{
			SetFacingDir(Vector3.zero);
			faceAimDir = Vector3.zero;
			PlayAniByActionNum(ACTION_INDEX.AN_IDLE);
			
			bTurning = false;
		}
	}
	public void ProcessMove()
	{
		if(!bMoving) return ;
		// The move ends within 1 unit of the target, measured in 3D from GetPos, including height.
		if( (GetPos() - moveAimPos).magnitude < 1.0f ){
			moveAimPos = Vector3.zero;
			SetFacingDir(Vector3.zero);
			SetMoveDir(Vector3.zero);
			PlayAniByActionNum(ACTION_INDEX.AN_IDLE);
			bMoving = false;
		}
	}
	#endregion
	public void PlayAniByActionNum(ACTION_INDEX an)
	{
		mobAni.PlayAniByActionNum(an);
	}
	public bool IsPlayMoveAni()
	{
		if(mobAni.IsPlaying(ACTION_INDEX.AN_WALK) || mobAni.IsPlaying(ACTION_INDEX.AN_RUN)){
			return true;
		}else{
			return false;
		}
	}
	
	public bool IsNeedStandUp()
	{
		// True when the motor's controller is grounded and the chest lies tilted, as
		// OnTheGroundInFace judges.
		if(motor._controller.isGrounded && OnTheGroundInFace())
		{
			return true;
		}
		return false;
	}
	public void StandUp()
	{
		// Uses the face-up stand-up animation when FaceDirInGround returns 0, and the face-down
		// one otherwise.
		if(FaceDirInGround() == 0){
			PlayAniByActionNum(ACTION_INDEX.AN_FACEUP_STANDUP);
		}else{
			PlayAniByActionNum(ACTION_INDEX.AN_FACEDOWN_STANDUP);
		}
	}
	
	public int FaceDirInGround()
	{
		Transform chestTran = null;
		if(bRagdoll){
			chestTran = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST_R);
		}else{
			chestTran = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST);
		}
		//caculate y
		float y = Vector3.Dot(chestTran.right,Vector3.up);
		// The sign of the chest bone's right axis against world up decides the result. Zero or
		// below counts as face-up.
		if(y <= 0){
			//faceup
			return 0;
		}else{
			//facedown
			return 1;
		}
	}
	
	public bool OnTheGroundInFace()
	{
		Transform chestTran = null;
		if(bRagdoll){
			chestTran = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST_R);
		}else{
			chestTran = roleChildren.GetTransformByType(RoleChildType.RCT_BONE_CHEST);
		}
		if(chestTran == null){
			return false;
		}
		//caculate y
		float y = Vector3.Dot(chestTran.right,Vector3.up);
		
		// The body counts as lying when the chest's right axis is more than 0.4 from horizontal,
		// in either direction.
		if(y > 0.4 || y < -0.4){
			return true;
		}else{
			return false;
		}
			
	}
	/// <summary>
	/// The parameter shadows the field and chooses which set of slots is dropped.
	/// </summary>
	public void RemoveChildrenGameObj(bool bRagdoll)
	{
		if(bRagdoll){
			roleChildren.RemoveRoleChild(RoleChildType.RCT_RAGDOLL);
			roleChildren.RemoveRoleChild(RoleChildType.RCT_REALY_MESH_R);
			roleChildren.RemoveRoleChild(RoleChildType.RCT_BONE_CHEST_R);
		}else{
			roleChildren.RemoveRoleChild(RoleChildType.RCT_MONSTER_PHY);
			roleChildren.RemoveRoleChild(RoleChildType.RCT_MOB_MESH);
			roleChildren.RemoveRoleChild(RoleChildType.RCT_REALY_MESH);
			roleChildren.RemoveRoleChild(RoleChildType.RCT_BONE_CHEST);			
		}
	}
	
	public void SetChildrenGameObj(GameObject go, bool bRagdoll)
	{
		if(!bRagdoll){
			roleChildren.SetRoleChild(RoleChildType.RCT_MONSTER_PHY, go);
			// The animated slots are filled from the physics root: the MobMesh child, the mesh
			// named realMeshName under it, and the chest bone Bip01, or Bip001 if Bip01 is
			// missing.
			Transform mobmesh = go.transform.FindChild("MobMesh");
			if(mobmesh != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_MOB_MESH, mobmesh.gameObject);
			}
			Transform realMesh = mobmesh.transform.FindChild(realMeshName);
			if(realMesh != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_REALY_MESH, realMesh.gameObject);
			}
			Transform chestBone = mobmesh.transform.FindChild("Bip01");
			if(chestBone != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_BONE_CHEST, chestBone.gameObject);
			}else{
				chestBone = mobmesh.transform.FindChild("Bip001");
				if(chestBone != null){
					roleChildren.SetRoleChild(RoleChildType.RCT_BONE_CHEST, chestBone.gameObject);
				}
			}

		}else{
			roleChildren.SetRoleChild(RoleChildType.RCT_RAGDOLL, go);
			Transform realmesh_r = go.transform.FindChild(realMeshName);
			if(realmesh_r != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_REALY_MESH_R, realmesh_r.gameObject);
			}else{
				Logger.Log("RealMesh is null");
			}
			
			Transform chestBone_r = go.transform.FindChild("Bip01");
			if(chestBone_r != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_BONE_CHEST_R, chestBone_r.gameObject);
			}else{
				chestBone_r = go.transform.FindChild("Bip001");
				if(chestBone_r != null){
					roleChildren.SetRoleChild(RoleChildType.RCT_BONE_CHEST_R, chestBone_r.gameObject);
				}
			}
			
			// The head bone is searched among all descendants, trying Bip03 Head before Bip01
			// Head.
			Transform headbone_r = RoleBaseFun.FindDescendants(go.transform, "Bip03 Head");
			if(headbone_r != null){
				roleChildren.SetRoleChild(RoleChildType.RCT_BONE_HEAD_R, headbone_r.gameObject);
			}else{
				headbone_r = RoleBaseFun.FindDescendants(go.transform, "Bip01 Head");
				if(headbone_r != null){
					roleChildren.SetRoleChild(RoleChildType.RCT_BONE_HEAD_R, headbone_r.gameObject);
				}
			}
		}
	}
}
public class MobControllerInfo
{
	public float Height;
	public float Radius;
	public float CenterY;
}
