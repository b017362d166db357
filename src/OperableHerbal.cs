/*
 * Runs a gatherable herb from spawn to pickup. Create or CreateBySaveData builds the prefab child
 * named "Phy" and a trigger box. OnTriggerEnter registers the item with the player, and ActiveItem
 * shows the prompt. Call turns the player toward the herb, plays the animations and sound, fills
 * PickPlane with the drop pairs and marks the herb gathered. Update then moves the Collection
 * object to the player, and CloseCallBack hides the herb and runs its configured scripts.
 * GetSaveData and OperableHerbalSaveData carry the flags, index and spawn ID, so a saved herb is
 * rebuilt through CreateBySaveData instead of Create.
 */
using UnityEngine;
using System.Collections.Generic;



public class OperableHerbal : OperableItemBase
{
	/// <summary>
	/// Update moves Collection this many units per frame and destroys it once the horizontal
	/// distance drops below let_MinDis. With a straight path from 1 unit away, it arrives after
	/// about (1 - 0.2) / 0.02 = 40 frames.
	/// </summary>
	const float let_moveSpeed = 0.02f;
	const float let_MinDis = 0.2f;

	OperableHerbalInfo herbalInfo;

	GameObjSpawn.SpawnInfo _spawnInfo;
	public GameObjSpawn.SpawnInfo SpawnInfo
	{
		get { return _spawnInfo; }
		set { _spawnInfo = value; }
	}

	/// <summary>
	/// _bState becomes true once Call has run, meaning the herb is gathered, and it blocks
	/// ActiveItem. _bKey is true only while Update is moving Collection toward the player.
	/// </summary>
	bool _bState;
	bool _bKey;
	GameObject herbalGo;
	GameObject Collection;
	GameObject Effect;
	public Animation _animation;
	/// <summary>
	/// Call caches this, and Update reads it every frame while _bKey is set.
	/// </summary>
	Role player;
	/// <summary>
	/// Call reads this flat list in pairs: each even index goes to PickPlane as a ulong, and the
	/// entry after it goes as the second argument.
	/// </summary>
	public List<int> DropItemIDList;

	ItemBindContainer ItemDataContainer = new ItemBindContainer();

	/// <summary>
	/// Each call takes a new OPERABLE_INDEX. The child must stay named "Phy" because Call and
	/// GetPos find it by that name. A Do value of 1 makes the herb usable, and any other value
	/// leaves it unusable.
	/// </summary>
	public override bool Create(GameObjSpawn.SpawnInfo spawnInfo, OperableItemInfoBase herbal)
	{
		this.SpawnInfo = spawnInfo;
		herbalInfo = herbal as OperableHerbalInfo;
		GameObject go = (GameObject)ResourceLoader.Load("Prefabs/Operable/" + herbalInfo.Name, typeof(GameObject));

		herbalGo = LoadMachine.InstantiateObject(go, Vector3.zero, Quaternion.identity) as GameObject;
		herbalGo.name = "Phy";
		herbalGo.transform.parent = this.transform;
		herbalGo.transform.position = spawnInfo.position;
		herbalGo.transform.rotation = spawnInfo.rotation;

		
		// The prefab must contain both children, because FindChild returning null makes the
		// .gameObject access throw.
		Effect = herbalGo.transform.FindChild("Effect").gameObject;
		Collection = herbalGo.transform.FindChild("Collection").gameObject;
		Collection.SetActiveRecursively(false);

		// This adds a trigger cube, 3 units on each side, to this object. OnTriggerEnter and
		// OnTriggerExit depend on it.
		BoxCollider coll = transform.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(3.0f, 3.0f, 3.0f);
		coll.center = herbalGo.transform.position;
		coll.isTrigger = true;
		

		this.type = OperableItemBase.OperableItemType.Op_HerbalOpe;
		this.useAble = (herbalInfo.Do == 1) ? true : false;

		_animation = herbalGo.transform.GetComponent<Animation>();


		this.id = herbalInfo.ID;
		this.index = OperableItemBase.OPERABLE_INDEX;
		OperableItemBase.OPERABLE_INDEX++;

		DropItemIDList = DropItemManager.GetItemIdList(herbalInfo.DropRuleList);
		


		return true;
	}


	/// <summary>
	/// Returns false with a warning in three cases: the save data is of another type, the spawn ID
	/// is no longer found, or the herbal ID has no config row. The index comes from the save and
	/// does not advance OPERABLE_INDEX.
	/// </summary>
	public override bool CreateBySaveData(OperableSaveDataBase ocsd)
	{
		OperableHerbalSaveData ohcsd = ocsd as OperableHerbalSaveData;
		if (ohcsd == null)
		{
			Debug.LogWarning(DU.Warning("spawnobj null"));
			return false;
		}
		GameObjSpawn gos = SceneManager.RoleMan.GetSpawnInfoByID(ohcsd.SpawnInfoId);
		if (gos == null)
		{
			Debug.LogWarning(DU.Warning("spawnobj null"));
			return false;
		}
		this.SpawnInfo = gos.spawnInfo;

		herbalInfo = GameData.Instance.herbal.GetHerbalInfo(ohcsd.id);
		if (herbalInfo == null)
		{
			Debug.LogWarning(DU.Warning("OperableHerbalSaveData"));
			return false;
		}

		_bState = ohcsd._bState;
		bState = ohcsd.bState;
		_bAni = ohcsd._bAni;
		type = ohcsd.type;
		id = herbalInfo.ID;
		index = ohcsd.index;
		useAble = ohcsd.useAble;

		GameObject go = (GameObject)ResourceLoader.Load("Prefabs/Operable/" + herbalInfo.Name, typeof(GameObject));
		herbalGo = LoadMachine.InstantiateObject(go, Vector3.zero, Quaternion.identity) as GameObject;
		herbalGo.name = "Phy";
		herbalGo.transform.parent = this.transform;
		herbalGo.transform.position = this.SpawnInfo.position;
		herbalGo.transform.rotation = this.SpawnInfo.rotation;

		Effect = herbalGo.transform.FindChild("Effect").gameObject;
		Collection = herbalGo.transform.FindChild("Collection").gameObject;
		Collection.SetActiveRecursively(false);
		
		BoxCollider coll = transform.gameObject.AddComponent<BoxCollider>();
		coll.size = new Vector3(3.0f, 3.0f, 3.0f);
		coll.center = herbalGo.transform.position;
		coll.isTrigger = true;


		_animation = herbalGo.transform.GetComponent<Animation>();

		DropItemIDList = DropItemManager.GetItemIdList(herbalInfo.DropRuleList);
		// A herb that was already gathered, or that has no drops, is hidden and disabled at once.
		if (DropItemIDList == null || DropItemIDList.Count == 0 || (!useAble))
		{
			SetChestUsed();
		}
		return true;
		
	}

	/// <summary>
	/// Hides the model and clears both useAble and bState, so ActiveItem returns false from then
	/// on.
	/// </summary>
	public void SetChestUsed()
	{
		herbalGo.SetActive(false);
		this.useAble = false;
		this.bState = false;
	}

	/// <summary>
	/// Returns true while the herb is usable and not gathered. The prompt can still stay hidden
	/// when Call already ran during this visit or a movie is playing.
	/// </summary>
	public override bool ActiveItem()
	{
		if (useAble && !_bState)
		{
			if (!_bFCall && !MovieManager.MovieMag.IsPlaying())
			{
				GUIControl.OpeText.active = true;
				GUIControl.OpeText.transform.position = new Vector3(0.0f, 128.8f, 30.0f);
			}
			return true;
		}

		return false;
	}

	public override void Call()
	{
		_bFCall = true;
		GUIControl.OpeText.active = false;
		player = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
		// Aims at the Phy child but uses the player's own height, so LookAt only turns the player
		// around the vertical axis.
		Vector3 look = new Vector3(gameObject.transform.FindChild("Phy").position.x,player.GetPos().y, this.gameObject.transform.FindChild("Phy").position.z);
		player.GetTrans().LookAt(look);
		ModAnimation animation = (ModAnimation)(player.GetModule(MODULE_TYPE.MT_MOTION));

		animation.PlayAnimation(ACTION_INDEX.AN_COLLECTION, WrapMode.Once);

		Effect.SetActiveRecursively(false);
		Collection.SetActiveRecursively(true);

		// The literal text "null" in the config means the herb has no animation of its own.
		if (herbalInfo.AniName != "null")
		{
			AnimationClip clip = _animation.GetClip(herbalInfo.AniName);
			if (clip == null)
			{
				Debug.LogWarning(DU.Warning("Not find clip", herbalInfo.AniName));
			}
			else
			{
				_animation.CrossFade(herbalInfo.AniName);
			}
		}

		SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, herbalGo.transform, herbalInfo.OpenSoundID, false);
		_bState = true;
		_bKey = true;

		KeyManager.hotKeyEnabled = false;//禁止按键

		// The panel is cleared first so that entries from an earlier item do not remain.
		// linkOperable ties the panel back to this herb.
		PickPlane.m_Inst.Clear();
		for (int i = 0; i < DropItemIDList.Count; i += 2)
		{
			PickPlane.m_Inst.AddData((ulong)DropItemIDList[i], DropItemIDList[i + 1]);
		}
		if (DropItemIDList.Count > 0)
		{
			PickPlane.m_Inst.ShowPlane(true);
			PickPlane.m_Inst.linkOperable = this;
		}
		else
		{
			Debug.Log("operable herbal is no pick item.");
		}

		// Clearing useAble and removing the item from the player's list keeps the herb from being
		// called twice.
		this.useAble = false;
		Player curPlayer = SceneManager.RoleMan.GetPlayer();
		if (curPlayer != null) curPlayer.RemoveEnableOperable(this);

		GUIControl.OpeText.active = false;
	}


	/// <summary>
	/// Hides the model, then runs every configured script whose ID resolves to a module name. IDs
	/// with no name only log a warning.
	/// </summary>
	public override void CloseCallBack(List<int> idList)
	{
		herbalGo.SetActive(false);


		if (herbalInfo._ExcuteScripts != null)
		{
			foreach (OperableItemInfoBase.ExcuteScript es in herbalInfo._ExcuteScripts)
			{
				string str = GameData.Instance.ScrMan.GetScrModNameByID(es.ScriptID);
				if (!string.IsNullOrEmpty(str))
				{
					GameData.Instance.ScrMan.Exec(es.ScriptID, es.DefultPar);
				}
				else
				{
					Debug.LogWarning("Herbal info config excute script type error !");
				}
			}
		}
	}

	/// <summary>
	/// Falls back to the base position when no Phy child exists.
	/// </summary>
	public override Vector3 GetPos()
	{
		Transform herbalTrans = this.transform.FindChild("Phy");
		if (herbalTrans != null)
			return herbalTrans.position;

		return base.GetPos();
	}

	/// <summary>
	/// Nothing happens if the player enters while a movie is playing. The herb is then not
	/// registered until the player leaves and enters again.
	/// </summary>
	public void OnTriggerEnter(Collider Collision)
	{
		if (Collision.gameObject.tag == "Player" && !MovieManager.MovieMag.IsPlaying())
		{
			Player player = SceneManager.RoleMan.GetPlayer();
			if (player != null) player.AddEnableOperable(this);

			if (!_bFCall)
			{
				ActiveItem();
			}
		}

	}

	/// <summary>
	/// Leaving resets _bFCall, so the prompt can show again on the next entry if the herb is still
	/// ungathered.
	/// </summary>
	public void OnTriggerExit(Collider Collision)
	{
		if (Collision.gameObject.tag == "Player")
		{
			_bFCall = false;
			GUIControl.OpeText.active = false;

			Player player = SceneManager.RoleMan.GetPlayer();
			if (player != null) player.RemoveEnableOperable(this);
		}
	}

	void Update()
	{
		if (_bKey)
		{
			Collection.transform.LookAt(player.GetTrans());
			Collection.transform.Translate(Vector3.forward * let_moveSpeed);

			// Only the horizontal distance counts, so a height difference alone does not keep the
			// object flying.
			Vector3 dir = player.GetPos() - Collection.transform.position;
			dir.y = 0;
			float dis = dir.magnitude;
			if (dis < let_MinDis)
			{
				Destroy(Collection.gameObject);
				_bKey = false;
			}
		}
	}

	public override void LogicEnable()
	{
		base.LogicEnable();
		bProcess = true;
	}

	/// <summary>
	/// The active flags are recorded before the recursive deactivation, which would clear them. The
	/// slots are 0 for this object, 1 for Effect and 2 for Collection.
	/// </summary>
	public override void LogicDiable()
	{
		base.LogicDiable();
		bProcess = false;
		ClearObjArray();

		AddObjToArray(0, this.gameObject, true);
		if (Effect != null) AddObjToArray(1, Effect.gameObject, Effect.gameObject.active);
		if (Collection != null) AddObjToArray(2, Collection.gameObject, Collection.gameObject.active);

		gameObject.SetActiveRecursively(false);
	}


	/// <summary>
	/// The drop list is copied entry by entry into the save object's own list. CreateBySaveData
	/// rebuilds its list from DropRuleList rather than from this copy.
	/// </summary>
	public override OperableSaveDataBase GetSaveData()
	{
		OperableHerbalSaveData item = new OperableHerbalSaveData();
		item.bState = bState;
		item.type = type;
		item.id = id;
		item.index = index;
		item.useAble = useAble;
		item._bState = _bState;
		item._bAni = _bAni;

		item.SpawnInfoId = _spawnInfo.ID;

		item.DropItemIDList.Clear();
		for (int i = 0; i < DropItemIDList.Count; ++i)
		{
			item.DropItemIDList.Add(DropItemIDList[i]);
		}


		return item;
	}



	/// <summary>
	/// This class only carries it through save and restore.
	/// </summary>
	bool _bAni = true;
}


/// <summary>
/// Adds three things to the common save fields: the gathered flag, the spawn ID used to find the
/// spawn point on load, and the drop list.
/// </summary>
[System.Serializable]
public class OperableHerbalSaveData : OperableSaveDataBase
{
	public bool _bState;

	public int SpawnInfoId;
	public List<int> DropItemIDList = new List<int>();

	public bool _bAni = true;


	/// <summary>
	/// Logs the base fields, then this class's flags, then the drop count followed by each entry on
	/// one line.
	/// </summary>
	public override void PrintData()
	{
		base.PrintData();

		Logger.Log(
			"_bState:" + _bState +
			",SpawnInfoID:" + SpawnInfoId + ", _bAni:" + _bAni);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("ItemCount:" + DropItemIDList.Count);
		for (int i = 0; i < DropItemIDList.Count; ++i)
		{
			sb.Append(" " + DropItemIDList[i]);
		}
		Logger.Log(sb.ToString());
	}
}
