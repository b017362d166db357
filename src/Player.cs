/*
 * The player's role: made once by RoleManager.CreatePlayer (Player.Instance), with the player's
 * modules (animation, MFS controller, attributes, fight, buffs, skills, side, attack colliders,
 * camera, QTE, voice, missions, interactive objects, multiverse space) and the player's own
 * systems (items, help, handbook, talents, bottle, growth records, weapon, talisman energy and
 * skills (SystemFigure), level and rage (SystemAmbit), before-hurt events). Its body is kept
 * across level loads; a dead player stays in the scene until Revive. Operable objects in reach
 * register with the player (AddEnableOperable); roles that carry the player register through
 * AddBindRole.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : Role
{
	public const int PLAYER_MODEL_ID = 1;

	public static Player Instance;

	/// <summary>
	/// 当前玩家ID
	/// </summary>
	public static int currentPlayerId = 1;

	public ModCamera m_cModCamera;
	public ModAttribute m_cModAttribute;
	public ModMission ModMis;
	public ModPlayerMutual ModMutual;

	public WeaponManager weaponManager = new WeaponManager();
	public ItemFolderContainer ItemFolder;
	public RoleGrowDataSaveData m_RoleGrowDatas = new RoleGrowDataSaveData();
	public HelpBase _helpBase = new HelpBase();
	public Handbook SystemHandbook = new Handbook();
	public AdeptTalent m_cAdeptSystem;
	public BottleSystem m_BottleSystem;
	public MixtureSmelt m_cMixtureSmelt;
	public FigureSystem SystemFigure;
	public AmbitSystem SystemAmbit;
	public RoleEventHandlerManager EventHandlerManager;

	/// <summary>
	/// The legacy prototype enemy the player clicked or fights.
	/// </summary>
	public GameObject CurrentMob;

	/// <summary>
	/// The player's own character as the legacy prototype enemies see it: its HP is the player's.
	/// </summary>
	public class Character
	{
		private Player m_cPlayer;

		public Character(Player player)
		{
			m_cPlayer = player;
		}

		public float HP
		{
			get { return m_cPlayer.GetCurHp(); }
		}
	}

	public Character m_cCharacter;

	/// <summary>
	/// The legacy prototype enemy last clicked (CurrentMob's MobCharacter), null when none.
	/// </summary>
	public MobCharacter CurrentMobCharacter;

	private List<OperableItemBase> m_lstOperable = new List<OperableItemBase>();
	private List<BindRoleInfo> m_lstBindRole = new List<BindRoleInfo>();

	public Player()
	{
		_roleType = ROLE_TYPE.RT_PLAYER;
		MFSType = MFS_TALBE_TYPE.PLAYER;
		ID = currentPlayerId;
		m_cCharacter = new Character(this);
		ItemFolder = new ItemFolderContainer(this);
		m_cAdeptSystem = new AdeptTalent(this);
		m_BottleSystem = new BottleSystem(this);
		m_cMixtureSmelt = new MixtureSmelt();
		SystemFigure = new FigureSystem(this);
		SystemAmbit = new AmbitSystem(this);
		EventHandlerManager = new RoleEventHandlerManager(this);
	}

	/// <summary>
	/// Builds the player at the start point and makes it Player.Instance.
	/// </summary>
	public override void Create()
	{
		_roleType = ROLE_TYPE.RT_PLAYER;
		roleGameObject.CreatGO(PLAYER_MODEL_ID, PlayerInfo.PLAYER_POSITION, Quaternion.Euler(PlayerInfo.PLAYER_ROTATION));
		roleGameObject.RoleBind.SetRole(this);
		roleGameObject.RoleBody.name = "Player";
		roleGameObject.RoleBody.tag = "Player";
		OnBodyCreated(roleGameObject.RoleBody);
		RoleName = "Player";
		Instance = this;
		SetChildrenGameObj(roleGameObject.RoleBody);
		roleGameObject.EnableRagdoll(false);
		weaponManager.initialize(this);
		CreateModule();
		if (modMFS != null)
			modMFS.ChangeStateToIdle();
	}

	public override void CreateModule()
	{
		base.CreateModule();
		if (roleGameObject.RoleAnimation == null && roleGameObject.RoleBody != null)
			roleGameObject.RoleBody.AddComponent<Animation>();
		AddModule(new ModAnimation(this, roleGameObject.RoleAnimation, roleGameObject.RoleController));
		AddModule(new ModControlMFS(gameObject, this));
		m_cModAttribute = new ModAttribute(this);
		AddModule(m_cModAttribute);
		SetStartAttribute();
		AddModule(new ModFight(this));
		AddModule(new ModBuffProperty(this));
		AddModule(new ModSkillProperty(this));
		AddModule(new ModOrganization(this));
		AddModule(new ModColliderProperty(this));
		m_cModCamera = new ModCamera(this);
		AddModule(m_cModCamera);
		AddModule(new ModQTEProperty(this));
		AddModule(new ModVoice(this));
		ModMis = new ModMission(this);
		AddModule(ModMis);
		ModMutual = new ModPlayerMutual(this);
		AddModule(ModMutual);
		AddModule(new ModMultiverseSpace(this));
		InitRole();
	}

	/// <summary>
	/// The player's attributes at the start of a game.
	/// </summary>
	private void SetStartAttribute()
	{
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_LEVEL, 1, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 1000, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MP, 100, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_PHY_ATK, 50, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAG_ATK, 50, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_PHY_DEF, 10, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAG_DEF, 10, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED_ORIGN, 6, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED, 6, true);
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_VIEW_RANGE, 20, true);
		// A new game starts at the first chapter of the story.
		m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CHAPTER, GameData.Instance.RoleData.GetFirstChapter(), true);
	}

	/// <summary>
	/// The player's body survives level loads (SceneManager.LoadLevel places it in the new level).
	/// </summary>
	protected override void OnBodyCreated(GameObject body)
	{
		if (body != null && body.transform.parent == null)
			Object.DontDestroyOnLoad(body);
	}

	public override void RoleProcess()
	{
		base.RoleProcess();
		if (SystemAmbit != null)
			SystemAmbit.Update();
		if (m_BottleSystem != null)
			m_BottleSystem.Update();
		// The low-health overlay and its warning sound follow the player's health.
		Singleton<HpCautionEffect>.GetInstance().Check();
	}

	public override IdentityType Identity()
	{
		return IdentityType.Boss;
	}

	public override float GetTurnSpeed()
	{
		return 720f;
	}

	protected override RoleDieBev CreateDieBev(float stayTime)
	{
		PlayerDieBev die = new PlayerDieBev();
		die.SetActor(this);
		die.Reset();
		return die;
	}

	/// <summary>
	/// The dead player stays where it fell; DieGUI offers Revive.
	/// </summary>
	protected override void DestroyAfterDie()
	{
	}

	public override void Revive()
	{
		base.Revive();
		if (PlayerInfo.PLAYER_REVIVE_POSITION != Vector3.zero)
		{
			SetPos(PlayerInfo.PLAYER_REVIVE_POSITION);
			SetRat(Quaternion.Euler(PlayerInfo.PLAYER_REVIVE_ROTATION));
		}
	}

	public override void DestroyRole()
	{
		base.DestroyRole();
		if (Instance == this)
			Instance = null;
	}

	#region 可操作对象
	public void AddEnableOperable(OperableItemBase item)
	{
		if (item != null && !m_lstOperable.Contains(item))
			m_lstOperable.Add(item);
	}

	public void RemoveEnableOperable(OperableItemBase item)
	{
		m_lstOperable.Remove(item);
	}

	public List<OperableItemBase> EnableOperables
	{
		get { return m_lstOperable; }
	}
	#endregion

	#region 绑定
	public void AddBindRole(BindRoleInfo info)
	{
		if (info != null && !m_lstBindRole.Contains(info))
			m_lstBindRole.Add(info);
	}

	public void RemoveBindRole(BindRoleInfo info)
	{
		m_lstBindRole.Remove(info);
	}
	#endregion

	#region 旧原型
	/// <summary>
	/// The legacy prototype enemy hit the player: hpChange is the change of HP (negative harms).
	/// </summary>
	public void OnAttacked(int hpChange)
	{
		if (m_cModAttribute != null)
			m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, hpChange);
	}

	/// <summary>
	/// A mouse click on the legacy prototype enemy (0 left, 1 right): it becomes the current one.
	/// </summary>
	public void OnMouseClick(int button)
	{
		CurrentMobCharacter = CurrentMob != null ? CurrentMob.GetComponent<MobCharacter>() : null;
	}
	#endregion
}
