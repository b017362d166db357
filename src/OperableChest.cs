/// <summary>
///   宝箱控制
/// </summary>

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Treasure chests that the player opens for drops and souls, with chest types 0 and 1 also running
/// an HP or MP upgrade sequence; this save record holds a chest's open flag, spawn ID, remaining
/// drop list and animation flag. A chest is built either from spawn data and config by Create or
/// from this record by CreateBySaveData, and GetSaveData writes the record back. Trigger enter and
/// exit plus ActiveItem manage the player's operate prompt. Call opens the chest and fills the pick
/// plane, CloseCallBack takes back what is left, and Update plays the open animation after a delay.
/// For the two upgrade types, Call schedules TimeIsBegin, which schedules TimeIsOver, which
/// schedules GrowHP_MP on timers.
/// </summary>
[System.Serializable]
public class OperableChestSaveData : OperableSaveDataBase
{
    /// <summary>
    /// Copied from the chest's own _bState, which is true from Call until CloseCallBack or leaving
    /// the trigger clears it.
    /// </summary>
    public bool _bState = false;        //开门状态
    public int SpawnInfoId = 0;
    /// <summary>
    /// Flattened pairs, read two entries at a time by Call; GetSaveData copies them element by
    /// element, so the record never shares the chest's list.
    /// </summary>
    public List<int> DropItemIDList = new List<int>(); //玩法晶石列表 如果大于0 那么就不显示完成 

    //增加表示活动用
    public bool _bAni = true;               //用来表示戒指是否打开状态

    public OperableChestSaveData()
        : base()
    {

    }

    /// <summary>
    /// Logs the base fields first, then this record's flags, then the drop count followed by every
    /// entry, e.g. "ItemCount:4 101 3 205 1".
    /// </summary>
    public override void PrintData()
    {
        base.PrintData();
        Logger.Log("_bState:" + _bState + ",SpawnInfoID:" + SpawnInfoId + ", _bAni:" + _bAni);
        string str = "ItemCount:" + DropItemIDList.Count;
        for (int i = 0; i < DropItemIDList.Count; i++)
        {
            str += " " + DropItemIDList[i].ToString();
        }
        Logger.Log(str);
    }
}

public class OperableChestInfo : OperableItemInfoBase
{
    public string explain;            // 说明
    public int ID;                    // 配置表ID
    /// <summary>
    /// Create sets useAble only when this is 1, so any other value makes a fresh chest start
    /// unusable.
    /// </summary>
    public int Do;                    // 正常使用运行设置为0，开启五行设置为1
    public int LootID;                // 路径
    public string Name;               // 名称
    public ACTION_INDEX playActionIdx;
    /// <summary>
    /// Update treats the literal string "null" as no animation, while SetChestUsed instead checks
    /// for a null or empty string.
    /// </summary>
    public string OpenAniName;        // 动画名
    public int OpenSoundID;         //按下机关播放的声音
    /// <summary>
    /// OnTriggerExit skips the close animation only when this is the literal string "null".
    /// </summary>
    public string CloseAniName;       // 动画名
    public int SoulAmount;          //玩家击杀蜘蛛爆出灵魂的数量
    /// <summary>
    /// -1 is an ordinary drop chest; 0 and 1 select the ti and shen upgrade modes in TimeIsBegin,
    /// and any value other than -1 schedules that step from Call.
    /// </summary>
    public int ChestType;           //三大宝箱[Ti,Hun,Shen]
    /// <summary>
    /// Expanded by DropItemManager.GetItemIdList into DropItemIDList only when Create builds a
    /// fresh chest.
    /// </summary>
    public List<int> DropRuleList = new List<int>();    // 掉落规则
}

public class OperableChest : OperableItemBase
{
    private bool _bState = false;       //开启状态
    private OperableChestInfo _chestInfo = null;   //宝箱信息
    public Animation _animation = null;

    private GameObjSpawn.SpawnInfo _spawnInfo;
    public Transform _effect = null;
    private Transform _effectLoop = null;

    /// <summary>
    /// Cleared by Call and set again by Update once the open animation starts; it is saved and
    /// restored with the chest.
    /// </summary>
    private bool _bAni = true;               //用来表示戒指是否打开状态
    private Role player = null;

    /// <summary>
    /// GameTime.time at the moment of Call; Update waits until 0.7 s after it before playing the
    /// open animation.
    /// </summary>
    private float CreatTime;
    private bool _bDel = false;

	/// <summary>
	/// Pairs: the even index is an item ID passed to the pick plane as ulong, and the odd index is
	/// the value paired with it, e.g. {101, 3, 205, 1} gives two entries.
	/// </summary>
	public List<int> DropItemIDList = new List<int>();

    public bool State { get { return _bState; } }
    public GameObjSpawn.SpawnInfo SpawnInfo { get { return _spawnInfo; } set { _spawnInfo = value; } }

    /// <summary>
    /// Restores a chest from a save record. It returns false if the record is not a chest record or
    /// its spawn or config ID is unknown; SpawnInfo may already be set when the config lookup
    /// fails.
    /// </summary>
    public override bool CreateBySaveData(OperableSaveDataBase ocsd)
    {
        OperableChestSaveData ss = ocsd as OperableChestSaveData;
        if (ss == null)
        {
            Debug.LogWarning(DU.Warning("CreateBySaveData"));
            return false;
        }
        GameObjSpawn loadSpawn = SceneManager.RoleMan.GetSpawnInfoByID(ss.SpawnInfoId);
        if (loadSpawn == null)
        {
            return false;
        }
        GameObjSpawn.SpawnInfo spawnInfo = loadSpawn.spawnInfo;
        SpawnInfo = spawnInfo;
        OperableChestInfo chestInfo = GameData.Instance.chest.GetChestInfo(ocsd.id);
        if (chestInfo == null)
        {
            return false;
        }
        _chestInfo = chestInfo;
        _bState = ss._bState;
        bState = ss.bState;
        _bAni = ss._bAni;
        type = ss.type;
        id = _chestInfo.ID;
        index = ss.index;
        useAble = ss.useAble;

        // Effects are looked up and EffectLoop is hidden as in Create; the loop effect reappears
        // only when Update plays the open animation.
        _animation = transform.GetComponent<Animation>();

        _effect = this.transform.FindChild("Effect");
        _effectLoop = this.transform.FindChild("EffectLoop");
        _effectLoop.gameObject.SetActiveRecursively(false);

        // Copied element by element so the chest does not share the save record's list.
        DropItemIDList.Clear();
        for (int i = 0; i < ss.DropItemIDList.Count; i++)
        {
            DropItemIDList.Add(ss.DropItemIDList[i]);
        }

        // An ordinary chest counts as used once its drops are gone or it is disabled; an upgrade
        // chest counts as used only when disabled, so it stays usable with an empty list if
        // useAble was saved as true.
        if (chestInfo.ChestType == -1)
        {
            if (DropItemIDList == null || DropItemIDList.Count == 0 || (!useAble))
            {
                SetChestUsed();
            }
        }
        else
        {
            if (!useAble)
            {
                SetChestUsed();
            }
        }

        return true;
    }

    /// <summary>
    /// Shows the chest already open without playing the animation. It sets the open clip's time to
    /// its length and blends it in, hides both effects, and disables the chest.
    /// </summary>
    public void SetChestUsed()
    {
        if (_chestInfo.OpenAniName != null && _chestInfo.OpenAniName.Length != 0)
        {
            if (_animation != null)
            {
                if (_animation[_chestInfo.OpenAniName].clip != null)
                {
                    _animation[_chestInfo.OpenAniName].time = _animation[_chestInfo.OpenAniName].clip.length;
                    _animation.Blend(_chestInfo.OpenAniName);
                }
            }

            else
            {
                Debug.LogWarning(DU.Warning("not find animation:", gameObject == null ? "OperableChest " : gameObject.name));
            }

        }
        if (_effect != null && _effect.gameObject != null)
        {
            _effect.gameObject.SetActiveRecursively(false);
        }
        if (_effectLoop != null && _effectLoop.gameObject != null)
        {
            _effectLoop.gameObject.SetActiveRecursively(false);
        }
        useAble = false;
        bState = false;
    }

    /// <summary>
    /// Builds a fresh chest from config: it is usable only if Do is 1, takes the next shared
    /// OPERABLE_INDEX, and draws a new drop list from the config's drop rules.
    /// </summary>
    public override bool Create(GameObjSpawn.SpawnInfo spawnInfo, OperableItemInfoBase chest)
    {
        SpawnInfo = spawnInfo;
        _chestInfo = chest as OperableChestInfo;
        // _bState is still false on a new component, so the base flag starts closed.
        bState = _bState;
        type = OperableItemType.Op_ChestOpe;
        id = _chestInfo.ID;
        index = OPERABLE_INDEX;
        useAble = _chestInfo.Do == 1 ? true : false;
        OPERABLE_INDEX++;

        _animation = transform.GetComponent<Animation>();

        _effect = this.transform.FindChild("Effect");
        _effectLoop = this.transform.FindChild("EffectLoop");
        _effectLoop.gameObject.SetActiveRecursively(false);

        DropItemIDList = DropItemManager.GetItemIdList(_chestInfo.DropRuleList);
        return true;
    }

    /// <summary>
    /// Replaces the contents without keeping a reference to the caller's list.
    /// </summary>
    public void SetDropItemList(List<int> itemIdList)
    {
        DropItemIDList.Clear();
        for (int i = 0; i < itemIdList.Count; i++)
        {
            DropItemIDList.Add(itemIdList[i]);
        }
    }

    /// <summary>
    /// Returns true only when the chest is usable and not yet opened. In that case it shows the
    /// operate prompt, unless Call already ran during this trigger stay or a movie is playing. An
    /// unusable chest instead unregisters itself from the player and hides the prompt.
    /// </summary>
    public override bool ActiveItem()
    {
        if (useAble)
        {
            if (!_bState)
            {
                if (!_bFCall)
                {
                    if (!MovieManager.MovieMag.IsPlaying())
                        GUIControl.OpeText.active = true;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            Player player = SceneManager.RoleMan.GetPlayer();
            if (player != null)
            {
                player.RemoveEnableOperable(this);
            }
            GUIControl.OpeText.active = false;
        }

        return false;
    }

    public override void Call()
    {
        // _bFCall stays true until OnTriggerExit, so ActiveItem shows no prompt again during this
        // stay.
        _bFCall = true;
        GUIControl.OpeText.active = false;
        if (!_bState && useAble)
        {
            CreatTime = GameTime.time;
            player = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
            ModAnimation ma = (ModAnimation)player.GetModule(MODULE_TYPE.MT_MOTION);
            // Uses the player's own height so LookAt turns the player only horizontally toward the
            // chest.
            Vector3 pos = new Vector3(transform.position.x, player.GetPos().y, transform.position.z);
            player.GetTrans().LookAt(pos);
            if (_chestInfo.playActionIdx != ACTION_INDEX.ACTION_INVALID)
            {
                ma.PlayAnimation(_chestInfo.playActionIdx, WrapMode.Once);
            }
            _bState = true;
            // Clearing _bAni makes Update start the open animation, sound and loop effect 0.7 s
            // after CreatTime.
            _bAni = false;

            PickPlane.m_Inst.Clear();
            // Each step consumes one pair, e.g. {101, 3, 205, 1} adds (101, 3) and then (205, 1).
            for (int i = 0 ; i < DropItemIDList.Count ; i += 2)
            {
                PickPlane.m_Inst.AddData((ulong)DropItemIDList[i] , DropItemIDList[i + 1]);
            }

            // With no drops the plane is neither shown nor linked, and _bState stays true, because
            // OnTriggerExit clears it only when drops remain.
            if (DropItemIDList.Count > 0)
            {
                PickPlane.m_Inst.ShowPlane(true);
                PickPlane.m_Inst.linkOperable = this;
                GUIControl.OpeText.active = false;
            }

            CreateHun(_chestInfo.SoulAmount);
            //生成对应的宝箱技能
            if (_chestInfo.ChestType != -1)
            {
                // Upgrade chests start their sequence 1.5 s later, on a timer attached to Main's
                // transform.
                TimeOutManager.SetTimeOut(Main.Instance.transform, 1.5f, new Callback(TimeIsBegin));
            }
        }
    }
    /// <summary>
    /// Chest type 0 shows the upgrade plane in ti mode and type 1 in shen mode; other types do
    /// nothing. TimeIsOver is scheduled 4.5 s later if UP_mode then matches that chest's mode,
    /// otherwise 2.5 s later.
    /// </summary>
    public void TimeIsBegin()
    {
        if (_chestInfo.ChestType == 0)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().SetMode(UpgradePlane.UpgradeMode.URM_TI);
            Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().Show();

            if (UpgradePlane.Inst.UP_mode == "ti")
                FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(4.5f, "Ti", this, "TimeIsOver");
            else
                FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(2.5f, "Ti", this, "TimeIsOver");
        }
        if (_chestInfo.ChestType == 1)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().SetMode(UpgradePlane.UpgradeMode.URM_SHEN);
            Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().Show();
            if (UpgradePlane.Inst.UP_mode == "shen")
                FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(4.5f, "Shen", this, "TimeIsOver");
            else
                FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(2.5f, "Shen", this, "TimeIsOver");
        }
    }
    /// <summary>
    /// Called repeatedly by TimeIsOver. Each call widens one bar by 0.045 and resizes its
    /// background to a fixed ratio of the new width; e.g. an MP bar of 0.5 becomes 0.545, with a
    /// background of 0.545 × 1.135 ≈ 0.619. The matching decorations shift right by fixed steps.
    /// </summary>
    public void GrowHP_MP()
    {
        if (UpgradePlane.Inst.UP_mode == "shen")
        {
            PlayerGUI.Instance._pMP.width = PlayerGUI.Instance._pMP.width + 0.045f;
            PlayerGUI.Instance._pMPBK.width = PlayerGUI.Instance._pMP.width * 1.135f;
            PlayerGUI.Instance._pMPBK.SetCamera(GameObject.FindWithTag("UICam").GetComponent<Camera>());

            PlayerGUI.Instance._cMpProtagonist.transform.position = new Vector3(PlayerGUI.Instance._cMpProtagonist.transform.position.x + 0.0145f , PlayerGUI.Instance._cMpProtagonist.transform.position.y , PlayerGUI.Instance._cMpProtagonist.transform.position.z);
            PlayerGUI.Instance._cMPBK.transform.position = new Vector3(PlayerGUI.Instance._cMPBK.transform.position.x + 0.01705f , PlayerGUI.Instance._cMPBK.transform.position.y , PlayerGUI.Instance._cMPBK.transform.position.z);
        }

        if (UpgradePlane.Inst.UP_mode == "ti")
        {
            PlayerGUI.Instance._pBar.width = PlayerGUI.Instance._pBar.width + 0.045f;
            PlayerGUI.Instance._pBarBK.width = PlayerGUI.Instance._pBar.width * 1.11f;
            PlayerGUI.Instance._pBarBK.SetCamera(GameObject.FindWithTag("UICam").GetComponent<Camera>());

            PlayerGUI.Instance._cBloodProtagonist.transform.position = new Vector3(PlayerGUI.Instance._cBloodProtagonist.transform.position.x + 0.0162f , PlayerGUI.Instance._cBloodProtagonist.transform.position.y , PlayerGUI.Instance._cBloodProtagonist.transform.position.z);
            PlayerGUI.Instance.__cBloodBK.transform.position = new Vector3(PlayerGUI.Instance.__cBloodBK.transform.position.x + 0.01705f , PlayerGUI.Instance.__cBloodBK.transform.position.y , PlayerGUI.Instance.__cBloodBK.transform.position.z);
            
        }
    }

    /// <summary>
    /// Ends the upgrade: it hides the plane, stops game time, blinks and grows the bar on timers,
    /// and after 3 s restarts game time and saves. The chest is disabled and unregistered
    /// immediately, not after the timers.
    /// </summary>
    public void TimeIsOver()
    {
        Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().Hide();
        // Game time is stopped only in these two modes, but the timer at 3.0 s below calls
        // GameTime.Start in every mode.
        if (UpgradePlane.Inst.UP_mode == "shen" || UpgradePlane.Inst.UP_mode == "ti")
        {
            GameTime.Stop();
        }

        if (UpgradePlane.Inst.UP_mode == "ti") 
        {
            EZGUIManager.SetSoundEx(5029, EZGUIManager._aHpMpGrow);

            // The bar and its background are revealed at 0.3 s and 1.9 s and hidden at 1.1 s and
            // 2.7 s, giving two blinks.
            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, new Callback(PlayerGUI.Instance._pBar.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, new Callback(PlayerGUI.Instance._pBarBK.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));

            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(PlayerGUI.Instance._pBar.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(PlayerGUI.Instance._pBarBK.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.9f, new Callback(PlayerGUI.Instance._pBar.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.9f, new Callback(PlayerGUI.Instance._pBarBK.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 2.7f, new Callback(PlayerGUI.Instance._pBar.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 2.7f, new Callback(PlayerGUI.Instance._pBarBK.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
        }

        if (UpgradePlane.Inst.UP_mode == "shen")
        {
            EZGUIManager.SetSoundEx(5029, EZGUIManager._aHpMpGrow);

            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, new Callback(PlayerGUI.Instance._pMP.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, new Callback(PlayerGUI.Instance._pMPBK.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));

            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(PlayerGUI.Instance._pMP.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(PlayerGUI.Instance._pMPBK.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.9f, new Callback(PlayerGUI.Instance._pMP.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 1.9f, new Callback(PlayerGUI.Instance._pMPBK.gameObject.GetComponent<UIBistateInteractivePanel>().Reveal));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 2.7f, new Callback(PlayerGUI.Instance._pMP.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
            TimeOutManager.SetTimeOut(Main.Instance.transform, 2.7f, new Callback(PlayerGUI.Instance._pMPBK.gameObject.GetComponent<UIBistateInteractivePanel>().Hide));
        }

        // Schedules GrowHP_MP at 1.0, 1.15, 1.3 s and so on. The last step lands near 2.5, where
        // float rounding decides whether it runs, so ten or eleven calls widen the bar by 0.45 to
        // 0.495 in total.
        for (float i = 1.0f; i <= 2.5; i += 0.15f)
        {
            TimeOutManager.SetTimeOut(Main.Instance.transform, i, new Callback(GrowHP_MP));
        }

        TimeOutManager.SetTimeOut(Main.Instance.transform, 3.0f, new Callback(GameTime.Start));
        TimeOutManager.SetTimeOut(Main.Instance.transform, 3.0f, new Callback(PlayerGUI.Instance.SaveDATE));

        useAble = false;
        Player player = SceneManager.RoleMan.GetPlayer();
        if (player != null)
        {
            player.RemoveEnableOperable(this);
        }
        GUIControl.OpeText.active = false;
    }

    /// <summary>
    /// The default of 10 applies only when no argument is given; Call passes SoulAmount. Souls
    /// spawn 0.2 above the chest's position.
    /// </summary>
    private void CreateHun(int hunNum = 10)
    {
        Vector3 pos = this.transform.position + new Vector3(0.0f, 0.2f, 0.0f);
        SoulEffect.Create(SoulEffect.GET_VALUE_TYPE.SOULE, pos, hunNum);
    }

    /// <summary>
    /// Takes back the remaining pairs. An empty list disables the chest and hides the loop effect;
    /// otherwise _bState is cleared so the chest can be opened again for the rest. The configured
    /// scripts run in either case.
    /// </summary>
    public override void CloseCallBack(List<int> idList)
    {
        DropItemIDList.Clear();
        for (int i = 0; i < idList.Count; i++)
        {
            DropItemIDList.Add(idList[i]);
        }

		if(DropItemIDList == null || DropItemIDList.Count == 0)
		{
			useAble = false;
			this._effectLoop.gameObject.SetActiveRecursively(false);
		}
		else
		{
			_bState = false;
		}

        if (_chestInfo._ExcuteScripts != null)
        {
            foreach (OperableItemInfoBase.ExcuteScript es in _chestInfo._ExcuteScripts)
            {
                // A script runs only if its ID resolves to a non-empty module name; otherwise a
                // warning is logged and the loop continues.
                string scrName = GameData.Instance.ScrMan.GetScrModNameByID(es.ScriptID);
                if (!System.String.IsNullOrEmpty(scrName))
                {
                    GameData.Instance.ScrMan.Exec(es.ScriptID , es.DefultPar);
                }
                else
                {
                    Debug.LogWarning("Chest info config excute script type error !");
                }
            }
        }
    }

    public override Vector3 GetPos()
    {
        // Uses the child "Phy" position when it exists, otherwise the base position.
        Transform tr = transform.FindChild("Phy");
        if (tr != null)
        {
            return tr.position;
        }
        return base.GetPos();
    }

    /// <summary>
    /// When the player enters, the chest registers as operable and ActiveItem shows the prompt
    /// unless Call already ran; nothing happens while a movie is playing.
    /// </summary>
    public void OnTriggerEnter(Collider Collision)
    {
        if (Collision.gameObject.tag == "Player")
        {
            if (!MovieManager.MovieMag.IsPlaying())
            {
                Player player = SceneManager.RoleMan.GetPlayer();
                if (player != null)
                {
                    player.AddEnableOperable(this);
                }
                if (!_bFCall)
                {
                    ActiveItem();
                }
            }
        }
    }

    public void OnTriggerExit(Collider Collision)
    {
        if (Collision.gameObject.tag == "Player")
        {
            // Leaving clears _bFCall so the next entry can show the prompt again.
            _bFCall = false;
            GUIControl.OpeText.active = false;
            Player player = SceneManager.RoleMan.GetPlayer();
            if (player != null)
            {
                player.RemoveEnableOperable(this);
            }

			// A chest with drops left plays its close animation and becomes openable again; an
			// emptied chest stays visually open.
			if(DropItemIDList.Count != 0)
			{
				if (_chestInfo.CloseAniName != "null")
				{
					_animation.Blend(_chestInfo.CloseAniName);
				}
				_bState = false;
			}
        }
    }

    void Update()
    {
        // bProcess is set by LogicEnable and cleared by LogicDiable, so nothing here runs in
        // between disable and enable.
        if (!bProcess)
            return;

        if (!_bAni && GameTime.time > CreatTime + 0.7f)
        {
            // If OpenAniName is "null", _bAni stays false and this check repeats every frame
            // without effect.
            if (_chestInfo.OpenAniName != "null")
            {
                if (_animation)
                {
                    _animation.CrossFade(_chestInfo.OpenAniName);
                }
                SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, transform, _chestInfo.OpenSoundID, false);
                this._effectLoop.gameObject.SetActiveRecursively(true);
                _bAni = true;
            }
        }

        // An ordinary chest found usable with an empty drop list is disabled and unregistered
        // here.
        if (useAble && DropItemIDList != null && DropItemIDList.Count == 0 && _chestInfo.ChestType == -1)
        {
            useAble = false;
            Player player = SceneManager.RoleMan.GetPlayer();
            if (player != null)
            {
                player.RemoveEnableOperable(this);
            }
            GUIControl.OpeText.active = false;
        }
    }

    public override void LogicEnable()
    {
        base.LogicEnable();
        bProcess = true;
    }

    /// <summary>
    /// Records slot 0 as the chest object marked active, and slots 1 and 2 as the two effects with
    /// their current active states, then deactivates the chest and all its children.
    /// </summary>
    public override void LogicDiable()
    {
        base.LogicDiable();
        bProcess = false;

        ClearObjArray();
        AddObjToArray(0, gameObject, true);
        AddObjToArray(1, _effect.gameObject, _effect.gameObject.active);
        AddObjToArray(2, _effectLoop.gameObject, _effectLoop.gameObject.active);

        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Copies the base fields, both state flags, the spawn ID and a fresh copy of the drop list;
    /// CreateBySaveData reads the same fields back.
    /// </summary>
    public override OperableSaveDataBase GetSaveData()
    {
        OperableChestSaveData newData = new OperableChestSaveData();
        //基类
        newData.bState = bState;
        newData.type = type;
        newData.id = id;
        newData.index = index;
        newData.useAble = useAble;
        //自己
        newData._bState = State;
        newData._bAni = _bAni;
        newData.SpawnInfoId = _spawnInfo.ID;
		newData.DropItemIDList.Clear();
		for(int i = 0 ; i < DropItemIDList.Count ; i++ )
		{
			newData.DropItemIDList.Add(DropItemIDList[i]);
		}

        return newData;
    }
}
