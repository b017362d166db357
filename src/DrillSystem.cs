/*
 * Runs a training mode. The constructor reads a system config and a mission table. EnterDrill
 * saves the render and player state, hides the player UI and plays a fade; the fade's change
 * callback loads the training land and starts the entry mission. Combat events go to
 * CheckMissionStateAttack, which advances per-target progress; once every target of the current
 * mission is met, it schedules a delayed fade that reloads the same mission with fresh monsters.
 * ExitDrill is accepted only in the window after the entry mission completes, and its fade
 * restores the saved state and then destroys the land and UI.
 */
using FantasyTools;
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 试练系统
/// </summary>
public class DrillSystem : Singleton<DrillSystem>
{
    #region Class
    /// <summary>
    /// 系统配置
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Defaults used when the DrillSystemConfig table is missing or has fewer than four rows;
        /// otherwise LoadConfig overwrites all four fields from rows 0 to 3 in this order.
        /// </summary>
        public string LandAssetPrefab = "DrillScene/MapXL01_Q01";
        public string LandAssetSkyBoxPrefab = "DrillScene/sky_mapXL01";
        public Vector3 LandPosition = Vector3.zero;
        /// <summary>
        /// Read by GetDistributePos as the x offset of the spawn pivot from the player and as the
        /// half-width of the square in which monsters are scattered.
        /// </summary>
        public float fRang = 5;

        public Config() { }
    }

    /// <summary>
    /// The integer stored in a mission target's type field; it decides which Parameters index
    /// CheckMissionStateAttack reads as skill id, monster type or count.
    /// </summary>
    public enum MissionType
    {
        MT_0 = 0,       //杀怪（类型， 怪物id），不连续
        MT_1 = 1,       //（类型，技能ID,怪物ID,次数），使用特定技能次数
        MT_2 = 2,       //（类型，技能ID，次数）,使用特定技能次数
        MT_3 = 3,       //（类型，装备ID）,使用特定武器类型
        MT_4 = 4,       //（类型，怪物ID，技能ID）,使用特定技能,单一击中

        /// <summary>
        /// 杀特定ID怪物(不连续)(类型, 怪物次数,怪物id)，刷新(类型，召唤怪物id列表，召唤怪总数)
        /// </summary>
        MT_0EX_FUNENG = 5,

        /// <summary>
        /// 使用特定技能杀死召唤的怪物(类型，技能id，怪物种类,怪物次数），刷新(类型，召唤怪物id列表，召唤怪总数)
        /// </summary>
        MT_1EX_FUNENG = 6,
    }

    /// <summary>
    /// 任务(1)
    /// </summary>
    public class DrillMission
    {
        /// <summary>
        /// 目标结构
        /// </summary>
        public class MissionTargets
        {
            public MissionType Type;
            /// <summary>
            /// At least two integers are kept for a loaded target. SpawnMonstets reads index 1 as
            /// the monster id to spawn and index 2 as how many, and only for targets with three or
            /// more entries.
            /// </summary>
            public List<int> Parameters = new List<int>();         //自定义参数
            /// <summary>
            /// Progress counter that IsSucessed compares with a Parameters entry; it is incremented
            /// by CheckMissionStateAttack and zeroed by ResetTemp.
            /// </summary>
            public int tempdata1;                    //自定义数据
            public string Text = string.Empty;
            /// <summary>
            /// Set by MT_3 and MT_4 on one qualifying kill; while true, IsSucessed returns true
            /// whatever the counter holds.
            /// </summary>
            public bool IsEnd;
            /// <summary>
            /// 自由因素
            /// </summary>
            public List<KeyValuePair<int, int>> monsters = new List<KeyValuePair<int, int>>();


            public MissionTargets() { }
            /// <summary>
            /// MT_0 and MT_0EX_FUNENG finish when the counter equals Parameters[0], MT_2 when it equals
            /// Parameters[1], and MT_1 and MT_1EX_FUNENG when it equals Parameters[2]. MT_3 and MT_4 have no counter and
            /// finish only through IsEnd.
            /// </summary>
            public bool IsSucessed()
            {
                //提前完成任务要求
                if (IsEnd)
                    return IsEnd;
                //杀怪
                if (Type == MissionType.MT_0 || Type == MissionType.MT_0EX_FUNENG)
                    return Parameters[0] == tempdata1;
                //释放技能杀怪
                else if (Type == MissionType.MT_1 || Type == MissionType.MT_1EX_FUNENG)
                    return Parameters[2] == tempdata1;
                //释放技能
                else if (Type == MissionType.MT_2)
                    return Parameters[1] == tempdata1;

                return false;
            }
            //重置数据
            public void ResetTemp()
            {
                // Zeroing both fields makes the target unfinished again for every type, which is
                // what lets a completed mission be replayed.
                tempdata1 = 0;
                IsEnd = false;
            }
        }

        public int ID;
        public string Name;
        public string Text;
        /// <summary>
        /// Each id is fired as a help event whenever the mission starts, and registered as arrow
        /// data on the enter background when InitUI first creates it.
        /// </summary>
        public List<int> helpsID;
        public List<MissionTargets> targets = new List<MissionTargets>();

        
        public DrillMission() { }

        //任务成功
        public bool IsSucessed()
        {
            // A mission with an empty target list counts as succeeded immediately.
            foreach (var it in targets)
            {
                if (!it.IsSucessed())
                    return false;
            }

            return true;
        }

        //重置数据
        public void ResetTemp()
        {
            foreach (var it in targets)
            {
                it.ResetTemp();
            }
        }
    }

    /// <summary>
    /// 进入试练前保存的数据
    /// </summary>
    public class EnterBeforeData
    {
        public bool IsFog;
        public Vector3 PlayerPos;
        public Material SrcSkyBoxMat;

        public EnterBeforeData() { }

        /// <summary>
        /// Must run before Recovery, because Recovery writes back whatever these fields hold; on a
        /// fresh instance they are only default values.
        /// </summary>
        public void Save()
        {
            IsFog = RenderSettings.fog;
            SrcSkyBoxMat = RenderSettings.skybox;
            PlayerPos = Player.Instance.GetTrans().position;
        }

        /// <summary>
        /// Called from the exit fade's change callback while the training land still exists; the
        /// land itself is destroyed later, by ReleaseScene in the end callback.
        /// </summary>
        public void Recovery()
        {
            RenderSettings.fog = IsFog;
            RenderSettings.skybox = SrcSkyBoxMat;
            Player.Instance.SetPos(PlayerPos);
        }
    }
    #endregion

    #region Member
    //系统配置
    private const string SYS_CFG_KEY = "DrillSystemConfig";
    //任务配置
    private const string MIS_CFG_KEY = "DrillMission";
    //背景进入UI
    private const string BKG_CFG_KEY = "EZGUI/DrillUI/DrillBack";
    //背景切换任务UI
    private const string SMISSION_CFG_KEY = "EZGUI/DrillUI/DrillBack1";
    //任务信息
    private const string MIS_BKG_KEY = "EZGUI/DrillUI/DrillMissionPlane";
    //任务选择
    private const string MIS_ITEM_KEY = "EZGUI/DrillUI/DrillMissionItem";
    //试练场景 切换模型
    private GameObject LandObject = null;
    //进入退出时的背景
    private GameObject EnterBkgPrefab = null;
    //试练切换任务退出时的背景
    private GameObject SwitchMissionPrefab = null;
    //试练切换任务退出时的背景
    private GameObject TabSwitchMissionPrefab = null;
    //任务信息
    private GameObject MissionBkgPrefab = null;
    //灌输SkyBoxControl天空盒
    private Material SkyBoxMat = null;
    //进入退出效果器
    private UIAlphaEffect EnterBkgEffect = null;
    //切换任务效果器
    private UIAlphaEffect SwitchMissionEffect = null;
    //切换任务效果器
    private UIAlphaEffect TabSwitchMissionEffect = null;
    /// <summary>
    /// Gate for ExitDrill. It is set true only when the entry mission completes, and cleared by
    /// EnterDrill and by the delayed restart, so exiting is possible only between completion and
    /// that restart.
    /// </summary>
    private bool m_bExit = false;

    //系统标志
    private bool IsInit = false;
    /// <summary>
    /// True from EnterDrill until ExitDrill, or until LoadScene fails; the fade callbacks read it
    /// to decide whether they are entering or leaving.
    /// </summary>
    public bool IsDrillState { get; private set; }
    //系统配置
    private Config config = new Config();
    //进入试炼之前的数据
    private EnterBeforeData beforeData = new EnterBeforeData();
    //任务
    private Dictionary<int, DrillMission> driMissions = new Dictionary<int, DrillMission>();
    //生成的怪物
    private List<Role> spawnMonsters = new List<Role>();
    //进入的任务id
    private int EnterMission = -1;
    //当前的任务id
    private int CurrentMission = -1;
    /// <summary>
    /// Scratch list reused to hold the mission ids in ascending order for index lookups.
    /// </summary>
    private List<int> tempmissionsid = new List<int>();
    /// <summary>
    /// Direction of the round-trip switch: 1 steps to the next lower id, 2 steps to the next higher
    /// id.
    /// </summary>
    private int autodir = 1;

    //任务入口
    public const int DirectMissionID = 112;
    //出口查询帮助ID
    public const int DirectHelpExit = 1000043;
    //试炼副本询问提示
    private const int drillidx = 13115;
    //试炼副本请求确认
    private int _LastInfoID = -1;
    /// <summary>
    /// Mission id offered by the open ask box; -1 means none, and ShowAskPlane ignores -1 for the
    /// same reason.
    /// </summary>
    private int _AskDrillID=-1;
    #endregion

    #region Function
    public DrillSystem()
    {
        // Order matters: LoadConfig calls Clear, which empties the mission dictionary, so the
        // missions must be loaded after it.
        LoadConfig();
        LoadDrillMission();
        IsInit = false;

        _LastInfoID = -1;
        _AskDrillID = -1;
    }

    /// <summary>
    /// Only forgets the spawned roles; it does not delete them from the scene, unlike
    /// DelMissionMonster.
    /// </summary>
    public void Clear()
    {
        driMissions.Clear();
        spawnMonsters.Clear();

        _LastInfoID = -1;
        _AskDrillID = -1;
    }

    #region SubFunction
    //初始化UI
    public void InitUI()
    {
        // Each UI piece is created once and kept. A failed load returns immediately, so the pieces
        // after it stay unloaded and are retried on the next call.
        if (EnterBkgPrefab == null)
        {
            EnterBkgPrefab = ResourceLoader.Load(BKG_CFG_KEY, typeof(GameObject)) as GameObject;
            if (EnterBkgPrefab == null)
            {
                return;
            }
            // The field first holds the loaded asset and is then replaced by the instantiated
            // copy, so later code only ever touches the scene instance.
            EnterBkgPrefab = LoadMachine.InstantiateObject(EnterBkgPrefab) as GameObject;
            EnterBkgPrefab.SetActive(true);
            // Arrow data for every mission's help ids is attached only when the background is
            // first created, not on later calls.
            foreach (var it in driMissions)
            {
                foreach(var id in it.Value.helpsID)
                {
                    HelpBase.Instance().PutArrowData(id, EnterBkgPrefab, true);
                }
            }
        }
        if (EnterBkgEffect == null)
        {
            //动态挂载
            EnterBkgEffect = EnterBkgPrefab.AddComponent<UIAlphaEffect>();
            // This matches the key ShowEnterExitUI passes when it calls the callbacks directly;
            // the callbacks themselves do not read it.
            EnterBkgEffect.cdkey = "DrillSystem";
            EnterBkgEffect.eft = OnEnterExitUIChange;
            EnterBkgEffect.eftend = OnEnterExitUIEnd;
        }
        if (SwitchMissionPrefab == null)
        {
            SwitchMissionPrefab = ResourceLoader.Load(SMISSION_CFG_KEY, typeof(GameObject)) as GameObject;
            if (SwitchMissionPrefab == null)
            {
                return;
            }
            SwitchMissionPrefab = LoadMachine.InstantiateObject(SwitchMissionPrefab) as GameObject;
            SwitchMissionPrefab.SetActive(true);
        }
        if (SwitchMissionEffect == null)
        {
            //动态挂载
            SwitchMissionEffect = SwitchMissionPrefab.AddComponent<UIAlphaEffect>();
            SwitchMissionEffect.cdkey = "SwitchMissionEffect";
            SwitchMissionEffect.eft = OnSwitchUIChange;
            SwitchMissionEffect.eftend = OnSwitchUIEnd;
            // Kept hidden until a mission completes; CheckMissionStateAttack activates it before
            // the delayed restart.
            SwitchMissionPrefab.SetActive(false);
        }
        if (TabSwitchMissionPrefab == null)
        {
            // A second instance of the same prefab as the completion transition, with its own
            // effect and callbacks for manual switching.
            TabSwitchMissionPrefab = ResourceLoader.Load(SMISSION_CFG_KEY, typeof(GameObject)) as GameObject;
            if (TabSwitchMissionPrefab == null)
            {
                return;
            }
            TabSwitchMissionPrefab = LoadMachine.InstantiateObject(TabSwitchMissionPrefab) as GameObject;
            TabSwitchMissionPrefab.SetActive(true);
        }
        if (TabSwitchMissionEffect == null)
        {
            //动态挂载
            TabSwitchMissionEffect = TabSwitchMissionPrefab.AddComponent<UIAlphaEffect>();
            TabSwitchMissionEffect.cdkey = "TabSwitchMissionEffect";
            TabSwitchMissionEffect.eft = OnTabSwitchUIChange;
            TabSwitchMissionEffect.eftend = OnTabSwitchUIEnd;
            TabSwitchMissionPrefab.SetActive(false);
        }
        if (MissionBkgPrefab == null)
        {
            MissionBkgPrefab = ResourceLoader.Load(MIS_BKG_KEY, typeof(GameObject)) as GameObject;
            if (MissionBkgPrefab == null)
            {
                return;
            }
            MissionBkgPrefab = LoadMachine.InstantiateObject(MissionBkgPrefab) as GameObject;
            MissionBkgPrefab.SetActive(false);
        }

        // IsInit is set once the UI pieces have loaded, and is reset by the constructor.
        if (!IsInit)
        {

            IsInit = true;
        }
    }

    //读取配置
    public void LoadConfig()
    {
        // Reads four rows: land prefab path, skybox material path, land position, and spawn range.
        List<string> list = RoleBaseFun.LoadConfInAssets(SYS_CFG_KEY);
        if (list == null || list.Count < 4)
        {
            UnityEngine.Debug.LogWarning("DrillSystem no found! At DrillSystemConfig");
            return;
        }

        // Clear also empties the mission dictionary and the spawned-role list, so calling this at
        // runtime drops all loaded missions.
        Clear();

        config.LandAssetPrefab = list[0];
        config.LandAssetSkyBoxPrefab = list[1];
        // The rows are parsed with the FantasyTools helpers; the land is placed at this position
        // in LoadScene.
        config.LandPosition = FantasyTools.Toolset.GetVector3(list[2]);
        config.fRang = FantasyTools.Toolset.Get<float>(list[3]);
    }

    //读取试炼任务配置
    public void LoadDrillMission()
    {
        // Each row holds id, name, text and help ids, then repeating groups of type, text,
        // parameter list and an optional monster list. The minimum of seven fields is the header
        // plus one group without monsters.
        List<string> list = RoleBaseFun.LoadConfInAssets(MIS_CFG_KEY);
        if (list == null || list.Count <= 0)
        {
            UnityEngine.Debug.LogWarning("DrillSystem no found! At DrillMission");
            return;
        }

        Clear();
        //第一分隔
        int sign = 0;
        foreach (string it in list)
        {
            // Fields are split by CacheData.separator. Help ids and parameters are split by
            // sep_signeD, and monster entries by sep_signeA, each entry being an id and a count
            // split by sep_signeD.
            string[] value_ss = it.Split(CacheData.separator);
            if (value_ss.Length < 7)
                continue;

            sign = 0;

            int id = FantasyTools.Toolset.Get<int>(value_ss[sign]);
            // When ids repeat, the first row wins and later rows are skipped whole.
            if (driMissions.ContainsKey(id))
                continue;

            sign++;
            DrillMission dmi = new DrillMission();
            dmi.ID = id;
            dmi.Name = value_ss[sign];
            sign++;
            dmi.Text = value_ss[sign];
            sign++;
            dmi.helpsID = new List<int>();
            // Help ids are split so one field can list several.
            string[] helps = value_ss[sign].Split(FantasyTools.IO.sep_signeD);
            if (helps == null || helps.Length < 1)
            {
                int help_id = FantasyTools.Toolset.Get<int>(value_ss[sign]);
                dmi.helpsID.Add(help_id);
            }
            else
            {
                for (int i = 0; i < helps.Length; i++)
                {
                    int help_id = FantasyTools.Toolset.Get<int>(helps[i]);
                    dmi.helpsID.Add(help_id);
                }
            }

            sign++;

            // Worked trace for eight fields: i starts at 4, 4+2=6<8 passes, and type, text and
            // parameters are read from 4, 5 and 6. i then points at 7 for the monster list, and
            // the loop's own increment moves past it to 8.
            for (int i = sign; i < value_ss.Length; i++)
            {
                // With fewer than three fields left, i advances by one each pass until the row
                // ends, so a trailing partial group is dropped.
                if (i + 2 >= value_ss.Length)
                    continue;

                DrillMission.MissionTargets mt = new DrillMission.MissionTargets();
                mt.Type = (MissionType)FantasyTools.Toolset.Get<int>(value_ss[i]);
                i++;
                // A text field of exactly "0" stands for no text.
                mt.Text = value_ss[i] == "0"?string.Empty: value_ss[i];
                i++;
                string[] Parameters = value_ss[i].Split(FantasyTools.IO.sep_signeD);
                i++;
                // A target with fewer than two parameters is discarded, and its monster field is
                // skipped by the loop increment.
                if (Parameters == null || Parameters.Length < 2)
                    continue;

                for (int j = 0; j < Parameters.Length; j++)
                {
                    mt.Parameters.Add(FantasyTools.Toolset.Get<int>(Parameters[j]));
                }

                // When the row ends right after the parameter field, there is no monster list and
                // the target gets none.
                string[] monsters = i < value_ss.Length ? value_ss[i].Split(FantasyTools.IO.sep_signeA) : new string[0];
                if (monsters == null || monsters.Length > 0)
                {
                    for (int j = 0; j < monsters.Length; j++)
                    {
                        string[] monster_params = monsters[j].Split(FantasyTools.IO.sep_signeD);
                        // Monster entries that do not split into exactly an id and a count are
                        // ignored.
                        if (monster_params == null || monster_params.Length != 2)
                            continue;
                        mt.monsters.Add(new KeyValuePair<int, int>(FantasyTools.Toolset.Get<int>(monster_params[0]), FantasyTools.Toolset.Get<int>(monster_params[1])));
                    }
                }

                dmi.targets.Add(mt);
            }

            // A mission is stored even if all of its targets were discarded; such a mission then
            // counts as succeeded at once.
            driMissions.Add(dmi.ID, dmi);
        }
    }

    public void EnterDrill(int missionsId)
    {
        // Refused while already in drill or while a movie plays. InitUI runs before the id check,
        // so the UI is loaded even for an unknown id.
        if (IsDrillState || MovieManager.MovieMag.IsPlaying())
            return;

        InitUI();

        if (!driMissions.ContainsKey(missionsId))
            return;

        // The player UI is hidden here; the enter fade also turns the GUI off through GUIForMovie
        // until its end callback.
        Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().Hide();

        SaveEnterBefore();

        IsDrillState = true;
        EnterMission = missionsId;
        m_bExit = false;
        // The fade's change callback loads the land and switches to EnterMission, so EnterMission
        // must be set first.
        ShowEnterExitUI();
        autodir = 1;
    }

    public void ExitDrill()
    {
        // Both guards must pass: the system must be in drill and the entry mission must have just
        // completed (m_bExit).
        if (!IsDrillState)
            return;
        if (!m_bExit)
            return;

        IsDrillState = false;

        if (MissionBkgPrefab != null)
        {
            MissionBkgPrefab.SetActive(false);
        }

        // Counters of the current mission are zeroed so the next entry starts fresh.
        if (driMissions.ContainsKey(CurrentMission))
        {
            driMissions[CurrentMission].ResetTemp();
        }

        FloatShowContainer fsContainer = FloatShowContainer.GetInstance();
        fsContainer.Clear();

        // With IsDrillState now false, the change callback restores the saved state and the end
        // callback releases the scene.
        ShowEnterExitUI();

        HelpManager._instance.ExitEx();
        // The exit help is fired only when the run started from the DirectMissionID entry.
        if(EnterMission == DirectMissionID)
        {
            SM_HelpEnable.ExecHelp(DirectHelpExit);
        }

        //引导
        if (Player.Instance != null && Player.Instance.m_RoleGrowDatas.bFirstMission)
        {
            // The first-mission flag is cleared right after accepting, so this runs once per
            // player data.
            Player.Instance.ModMis.AcceptMission(4101001);
            Player.Instance.m_RoleGrowDatas.bFirstMission = false;
        }
    }

    //保存进入试练场景之前的数据
    private void SaveEnterBefore()
    {
        beforeData.Save();
    }

    //还原进入试练之前的数据
    private void ExitBeforeRecovery()
    {
        beforeData.Recovery();
    }

    //调整角色
    private void AdjustRolePos()
    {
        if (LandObject != null)
        {
            // The player is placed 10 units above the land's origin, turned to yaw 90, and the
            // camera is moved onto the player in orbit mode.
            Vector3 pos = new Vector3(LandObject.transform.position.x, LandObject.transform.position.y + 10, LandObject.transform.position.z);
            Player.Instance.SetPos(pos);
            Player.Instance.GetTrans().rotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
            Player.Instance.m_cModCamera.cameraControl.transform.position = Player.Instance.GetPos();
            Player.Instance.m_cModCamera.SetCameraState(ModCamera.CameraState.MouseOrbit);
        }
    }

    //装载场景
    private bool LoadScene()
    {
        // After ReleaseScene destroys the land, Unity's overloaded null check reports the
        // destroyed object as null, so the next entry loads it again.
        if (LandObject == null)
        {
            LandObject = ResourceLoader.Load(config.LandAssetPrefab, typeof(GameObject)) as GameObject;
            if (LandObject == null)
            {
                return false;
            }
            LandObject = LoadMachine.InstantiateObject(LandObject) as GameObject;
            LandObject.name = "DrillSpace";
            LandObject.SetActive(true);
            LandObject.transform.position = config.LandPosition;

            // The player is repositioned only when the land is first instantiated; switching
            // missions repositions through the switch fade callbacks.
            AdjustRolePos();
        }
        // A missing skybox leaves the current one in place and does not fail the load; only a
        // missing land prefab returns false.
        if (SkyBoxMat == null)
        {
            SkyBoxMat = ResourceLoader.Load(config.LandAssetSkyBoxPrefab, typeof(Material)) as Material;
            if (SkyBoxMat != null)
            {
                RenderSettings.skybox = SkyBoxMat;
            }
        }
        return true;
    }

    //释放场景
    private void ReleaseScene()
    {
        // Monsters go first, while Player.Instance is still used to find allied roles.
        DelMissionMonster();

        if (LandObject != null)
        {
            GameObject.Destroy(LandObject);
        }
        // Only the reference is dropped; the scene skybox was already restored by Recovery before
        // this runs.
        if (SkyBoxMat != null)
        {
            SkyBoxMat = null;
        }
        if (EnterBkgPrefab != null)
        {
            GameObject.Destroy(EnterBkgPrefab);
        }
        if (EnterBkgEffect != null)
        {
            GameObject.Destroy(EnterBkgEffect);
        }
        if (SwitchMissionPrefab != null)
        {
            GameObject.Destroy(SwitchMissionPrefab);
        }
        if (SwitchMissionEffect != null)
        {
            GameObject.Destroy(SwitchMissionEffect);
        }
        if (TabSwitchMissionPrefab != null)
        {
            GameObject.Destroy(TabSwitchMissionPrefab);
        }
        if (TabSwitchMissionEffect != null)
        {
            GameObject.Destroy(TabSwitchMissionEffect);
        }
        if (MissionBkgPrefab != null)
        {
            // The scroll list is cleared before its parent is destroyed.
            UIScrollList missionScrollList = MissionBkgPrefab.GetComponentInChildren<UIScrollList>();
            if (missionScrollList != null)
            {
                missionScrollList.ClearList(true);
            }
            GameObject.Destroy(MissionBkgPrefab);
        }
    }

    private void ShowEnterExitUI()
    {
        // Without the effect component, both callbacks run at once in order, so entering or
        // exiting still completes without a fade.
        if (EnterBkgEffect == null)
        {
            OnEnterExitUIChange("DrillSystem");
            OnEnterExitUIEnd("DrillSystem");
            return;
        }

        EnterBkgEffect.SetSize(Screen.width, Screen.height);
        EnterBkgEffect.transform.position = new Vector3(0f, 122.8469f, 29.0f);
        // The GUI stays off until OnEnterExitUIEnd turns it back on.
        Singleton<EZGUIManager>.GetInstance().GUIForMovie(false);
        EnterBkgEffect.StartPlay(0.8f);
    }

    public void OnEnterExitUIChange(string key)
    {
        // The same callback serves entry and exit; IsDrillState, set before the fade starts,
        // selects the path.
        if (IsDrillState)
        {
            if (!LoadScene())
            {
                // When the land fails to load, the drill is abandoned; the end callback then sees
                // IsDrillState false and releases what was created.
                IsDrillState = false;
                return;
            }
            SwitchMission(EnterMission);
        }
        else
        {
            ExitBeforeRecovery();
        }
    }

    public void OnSwitchUIChange(string key)
    {
        AdjustRolePos();
    }

    public void OnSwitchUIEnd(string key)
    {
        // Restarts the current mission after the completion fade, then hides the transition
        // overlay.
        MissionAfterReStart();
        if (SwitchMissionPrefab.activeSelf)
        {
            SwitchMissionPrefab.SetActive(false);
        }
    }

    public void OnTabSwitchUIChange(string key)
    {
        AdjustRolePos();
    }

    public void OnTabSwitchUIEnd(string key)
    {
        if (!IsDrillState || !driMissions.ContainsKey(CurrentMission))
            return;

        // Rebuilding the sorted id list each time keeps the lookup correct if missions change.
        tempmissionsid.Clear();
        tempmissionsid.AddRange(driMissions.Keys);
        tempmissionsid.Sort();
        // Example with ids {101,105,112}: current 112 gives index 2 and switches to 105, while
        // current 101 gives index 0 and falls back to EnterMission.
        int Idx = tempmissionsid.BinarySearch(CurrentMission);
        SwitchMission(Idx>0?tempmissionsid[Idx-1]: EnterMission);
        if (TabSwitchMissionPrefab.activeSelf)
        {
            TabSwitchMissionPrefab.SetActive(false);
        }
    }

    public void OnEnterExitUIEnd(string key)
    {
        // Runs on every entry and exit, so the GUI returns even when the drill is abandoned.
        Singleton<EZGUIManager>.GetInstance().GUIForMovie(true);

        if (!IsDrillState)
        {
            //释放场景
            ReleaseScene();
        }
    }

    private void ShowMissionInfoUI()
    {
        // Needs both the panel and a valid current mission; otherwise the panel keeps its previous
        // state.
        if (MissionBkgPrefab == null || !driMissions.ContainsKey(CurrentMission))
            return;

        MissionBkgPrefab.SetActive(true);

        DrillMission dmi = driMissions[CurrentMission];
        SpriteText name_ss = MissionBkgPrefab.transform.FindChild("Name").GetComponent<SpriteText>();
        SpriteText text_ss = MissionBkgPrefab.transform.FindChild("Text").GetComponent<SpriteText>();
        if (name_ss != null)
        {
            name_ss.Text = dmi.Name;
        }

        if (text_ss != null)
        {
            text_ss.Text = dmi.Text;
        }

        UIScrollList missionScrollList = MissionBkgPrefab.GetComponentInChildren<UIScrollList>();
        // Entries from the previous mission are cleared before the panel is placed.
        missionScrollList.ClearList(true);

        float size = 0f;
        // With size 0 this reduces to aspect × 10 − 3.56; for example, at 16:9 it gives 17.78 −
        // 3.56 ≈ 14.22.
        float x = Screen.width * 1f / Screen.height * (10 + (size / 2) - (size / 2)) * 2f / 2f - 3.56f;
        Vector3 pos = new Vector3(x, 124.0222f, 20f);
        MissionBkgPrefab.transform.position = pos;

        //所有UI显示
        MissionBkgPrefab.transform.FindChild("BK").GetComponent<UIBistateInteractivePanel>().Reveal();
        // The panels are revealed each time, so a switch shows the new mission's name and text.
        MissionBkgPrefab.transform.FindChild("Name").GetComponent<UIBistateInteractivePanel>().Reveal();
        MissionBkgPrefab.transform.FindChild("Text").GetComponent<UIBistateInteractivePanel>().Reveal();
    }
    #endregion

    #region CallBack
    //战斗完成检查
    public void CheckMissionStateAttack(FightInfo fino, Role parrole1)
    {
        // Called per fight event with the affected role; events outside drill or without a valid
        // current mission are ignored.
        if (!IsDrillState || !driMissions.ContainsKey(CurrentMission))
            return;

        //只在自己区域做审核
        DrillMission dmi = driMissions[CurrentMission];
        // Finished targets are skipped, so progress stops counting once a target is met.
        foreach (var item in dmi.targets)
        {
            if (item.IsSucessed())
                continue;

            if (item.Type == MissionType.MT_0 || item.Type == MissionType.MT_0EX_FUNENG)
            {
                if (parrole1 != null)
                {
                    // Counts only kills where the role is already dead and its spawn type equals
                    // Parameters[1].
                    if (item.Parameters[1] == parrole1.SpawnInfo.ObjectType && parrole1.IsDead())
                        item.tempdata1 += 1;
                }
                // For the FUNENG variant, reaching the count resets the target and respawns the
                // mission's monsters instead of finishing, unless the player's SystemFigure is
                // full.
                if (item.Type == MissionType.MT_0EX_FUNENG && item.Parameters[0] == item.tempdata1 && !Player.Instance.SystemFigure.IsFull())
                {
                    item.ResetTemp();
                    DelMissionMonster();
                    //刷怪
                    SpawnMonstets(dmi);
                }
                else if (item.Type == MissionType.MT_0 && !item.IsSucessed())
                {
                    // For MT_0, the whole mission's monsters are respawned when no living monster
                    // of the required type remains, so the count can always be reached.
                    List<Role> roles = SceneManager.RoleMan.GetRoleList();
                    if (roles != null)
                    {
                        bool spawn_sign = true;
                        foreach (Role ro in roles)
                        {
                            if (ro == null || ro._roleType != ROLE_TYPE.RT_MONSTER || ro.IsDead())
                                continue;

                            Monster mon = ro as Monster;
                            if (mon.SpawnInfo.ObjectType == item.Parameters[1])
                            {
                                spawn_sign = false;
                                break;
                            }
                        }

                        if (spawn_sign)
                        {
                            //刷怪
                            SpawnMonstets(dmi);
                        }
                    }
                }
            }
            //使用特定技能杀特定怪
            else if (item.Type == MissionType.MT_1 || item.Type == MissionType.MT_1EX_FUNENG)
            {
                // Counts a kill only when the finishing skill equals Parameters[0] and the dead
                // role's type equals Parameters[1]; Parameters[2] is the target count.
                if (parrole1 != null && parrole1.IsDead() && item.Parameters[0] == fino.skillID)
                {
                    if (item.Parameters[1] == parrole1.SpawnInfo.ObjectType)
                        item.tempdata1 += 1;
                }
                // Same respawn rule as the MT_0 variant, using Parameters[2] as the count.
                if (item.Type == MissionType.MT_1EX_FUNENG && item.Parameters[2] == item.tempdata1 && !Player.Instance.SystemFigure.IsFull())
                {
                    item.ResetTemp();
                    DelMissionMonster();
                    //刷怪
                    SpawnMonstets(dmi);
                }
            }
            else if (item.Type == MissionType.MT_2)
            {
                // Counts every event with the skill in Parameters[0], whatever the target and
                // whether or not it died.
                if (item.Parameters[0] == fino.skillID)
                {
                    item.tempdata1 += 1;
                }
            }
            else if (item.Type == MissionType.MT_3)
            {
                if (parrole1 != null && parrole1.IsDead())
                {
                    if (item.Parameters[1] == parrole1.SpawnInfo.ObjectType)
                    {
                        // Finishes on a kill of type Parameters[1] while the equipped weapon's
                        // static id equals Parameters[0].
                        Player pp = fino._role as Player;
                        CItemBase item_ss = pp.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON];
                        if (item_ss != null && (long)item_ss.ITEM_STATIC_ID == item.Parameters[0])
                        {
                            item.IsEnd = true;
                        }
                    }
                }
            }
            else if (item.Type == MissionType.MT_4)
            {
                if (parrole1 != null && parrole1.IsDead())
                {
                    // A single kill of type Parameters[1] with skill Parameters[0] finishes the
                    // target.
                    if (item.Parameters[1] == parrole1.SpawnInfo.ObjectType && item.Parameters[0] == fino.skillID)
                        item.IsEnd = true;
                }
            }
        }

        //任务完成，进行传送到下一个试练副本
        if (dmi.IsSucessed())
        {
            Debug.Log("==Drill system IsSucessed=");
            // Counters are reset at once, so later events start a new run of the same mission.
            dmi.ResetTemp();
            if (!SwitchMissionPrefab.activeSelf)
            {
                SwitchMissionPrefab.SetActive(true);
            }
            // Only completing the entry mission opens the exit window read by ExitDrill.
            if (CurrentMission == EnterMission)
            {
                m_bExit = true;
            }
            //临停
            FantasyAssist.Instance.TimerMan.TimePause(false);
            //提示
            GameData.Instance.ScrMan.Exec((int)CMD_FUNCTION_128.CF_HelpEvent, 1000068);
            // The timer calls the method by this string name, so renaming the method requires
            // changing the string.
            FantasyAssist.Instance.TimerMan.AddDelayTimeEvent(9.0f, this, "OnDelayTimeMissionAfterReStart");
        }
    }

    //任务完成传送
    public void MissionAfterReStart()
    {
        if (!IsDrillState)
            return;
        // Reloads the same mission id, respawning its monsters and resetting its targets.
        SwitchMission(CurrentMission);
    }

    //重启任务
    public void OnDelayTimeMissionAfterReStart()
    {
        if (!IsDrillState)
            return;
        // Closes the exit window as the restart begins.
        m_bExit = false;
        DelMissionMonster();
        // The transition fade's change callback repositions the player, and its end callback
        // restarts the mission.
        SwitchMissionEffect.SetSize(Screen.width, Screen.height);
        SwitchMissionEffect.StartPlay(5.2f);
    }

    //根据排序手动任务切换
    private void AutoSwitchMission()
    {
        if (!IsDrillState || !driMissions.ContainsKey(CurrentMission))
            return;

        // Monsters are cleared before the fade, and the fade's end callback picks the mission.
        if (!TabSwitchMissionPrefab.activeSelf)
        {
            TabSwitchMissionPrefab.SetActive(true);
        }

        DelMissionMonster();
        TabSwitchMissionEffect.SetSize(Screen.width, Screen.height);
        TabSwitchMissionEffect.StartPlay(0.8f);
    }

    //往返切换
    private void AutoSwitchMissionEx()
    {
        if (!IsDrillState || !driMissions.ContainsKey(CurrentMission))
            return;

        // Round trip: with ids {101,105,112} and EnterMission 112, starting at 112 it steps down
        // to 105, then to 101. At index 0 it turns, steps up to 105 and sets autodir to 2.
        tempmissionsid.Clear();
        tempmissionsid.AddRange(driMissions.Keys);
        tempmissionsid.Sort();
        int Idx = tempmissionsid.BinarySearch(CurrentMission);
        int sign = 0;
        if (Idx > 0 && autodir == 1)
        {
            sign = Idx - 1;
        }
        else
        {
            sign = Idx + 1;
            autodir = 2;
        }
        // Any id above EnterMission is never entered; direction resets to downward and nothing
        // switches.
        if (tempmissionsid[sign] > EnterMission)
        {
            autodir = 1;
            return;
        }
        SwitchMission(tempmissionsid[sign]);
    }

    //再次进行挑战
    public void AfreshMission()
    {
        if (!IsDrillState)
            return;

        // Replays the current mission from a clean state.
        SwitchMission(CurrentMission);
    }

    //刷怪处理
    private void SpawnMonstets(DrillMission dmi)
    {
        // The total is computed first so that a single call to GetDistributePos yields one
        // position per monster.
        int monster_count = 0;
        foreach (var it in dmi.targets)
        {
            // Targets with fewer than three parameters spawn nothing, so they add neither to the
            // total nor in the spawn loop below.
            if (it.Parameters.Count < 3)
                continue;

            monster_count += it.Parameters[2];

            if (it.monsters != null && it.monsters.Count > 0)
            {
                for (int i = 0; i < it.monsters.Count; i++)
                {
                    monster_count += it.monsters[i].Value;
                }
            }
        }

        int current_spawn_index = 0;
        // Example: Parameters {5, 2001, 3} with monsters [(3001, 2)] gives 5 positions, used by
        // three 2001s and then two 3001s.
        List<Vector3> pos_list = GetDistributePos(monster_count);
        foreach (var item in dmi.targets)
        {
            //主目标编号不足
            if (item.Parameters.Count < 3)
                continue;

            int monster_id = item.Parameters[1];
            int monster_total = item.Parameters[2];

            // A null list means the total was zero, so nothing is spawned.
            if (pos_list != null)
            {
                for (int i = 0; i < monster_total; i++)
                {
                    SDM_SpawnMonster.SD_SpawnMonster monster_spawn = SDM_SpawnMonster.CreateSpawnData(monster_id, new Vector3(pos_list[current_spawn_index].x, pos_list[current_spawn_index].y, pos_list[current_spawn_index].z), Player.Instance.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, Player.Instance.SpawnInfo.areaName, Player.Instance);
                    Role ro = SceneManager.RoleMan.CreateRoleGO(monster_spawn.Info,true);
                    if (ro != null)
                    {
                        spawnMonsters.Add(ro);
                    }
                    // The index advances even when creation fails, so later monsters still use
                    // their own positions.
                    current_spawn_index++;
                }

                if (item.monsters != null && item.monsters.Count > 0)
                {
                    for (int i = 0; i < item.monsters.Count; i++)
                    {
                        for (int j = 0; j < item.monsters[i].Value; j++)
                        {
                            SDM_SpawnMonster.SD_SpawnMonster monster_spawn = SDM_SpawnMonster.CreateSpawnData(item.monsters[i].Key, new Vector3(pos_list[current_spawn_index].x, pos_list[current_spawn_index].y, pos_list[current_spawn_index].z), Player.Instance.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, Player.Instance.SpawnInfo.areaName, Player.Instance);
                            Role ro = SceneManager.RoleMan.CreateRoleGO(monster_spawn.Info,true);
                            if (ro != null)
                            {
                                spawnMonsters.Add(ro);
                            }
                            current_spawn_index++;
                        }
                    }
                }
            }
        }
    }

    //切换任务
    private void SwitchMission(int id)
    {
        // Unknown ids leave the current mission and its monsters untouched.
        if (!driMissions.ContainsKey(id))
            return;

        // Old monsters are removed and counters reset before the help events and the new spawn.
        DelMissionMonster();

        DrillMission dmi = driMissions[id];
        dmi.ResetTemp();

        if(dmi.helpsID != null && dmi.helpsID.Count > 0)
        {
            foreach(var help_id in dmi.helpsID)
            {
                GameData.Instance.ScrMan.Exec((int)CMD_FUNCTION_128.CF_HelpEvent,help_id);
            }
        }

        // Spawning happens before CurrentMission changes, and only the given mission's data is
        // used.
        SpawnMonstets(dmi);

        // From here, combat events are checked against this mission.
        CurrentMission = id;
        foreach (var item in dmi.targets)
        {
            if (item.IsSucessed())
                continue;

            //（类型，怪物ID）,杀怪
            if (item.Type == MissionType.MT_0)
            {
                continue;
            }
            //（类型,技能ID,怪物ID,次数），使用特定技能次数
            else if (item.Type == MissionType.MT_1)
            {
                continue;
            }
            //（类型,技能ID,次数）,使用特定技能次数
            else if (item.Type == MissionType.MT_2)
            {
                continue;
            }
            //（类型,装备ID）,使用特定武器类型
            else if (item.Type == MissionType.MT_3)
            {
                // The folder is searched only when no weapon is worn; an already worn weapon is
                // left on even if its id differs from Parameters[0].
                CItemBase weapon = Player.Instance.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON];
                if (weapon == null)
                {
                    Dictionary<ulong, CItemBase> folders = Player.Instance.ItemFolder.FolderData();
                    if (folders != null && folders.Count > 0)
                    {
                        foreach(CItemBase it in folders.Values)
                        {
                            if ((long)it.ITEM_STATIC_ID == item.Parameters[0])
                            {
                                weapon = it;
                                break;
                            }
                        }
                    }
                }

                if (weapon != null)
                {
                    // Putting the weapon on lets MT_3 be met with the gear the mission expects.
                    Player.Instance.ItemFolder.WearOperate.TakeOn(weapon);
                }
            }
        }

        ShowMissionInfoUI();
    }

    //位置分配
    private List<Vector3> GetDistributePos(int monster_count)
    {
        // Zero or negative counts return null, which SpawnMonstets treats as nothing to spawn.
        if (monster_count < 1)
            return null;

        float rang = config.fRang;
        // The pivot sits rang to the side of the player and 10 units up. Example with rang 5: x
        // falls between the player's x and x+10, and y within ±5 of the pivot's height.
        Vector3 pivot = new Vector3(Player.Instance.GetTrans().position.x + rang, Player.Instance.GetTrans().position.y + 10, Player.Instance.GetTrans().position.z);
        List<Vector3> pos_list = new List<Vector3>();
        Vector3 last_pos = Vector3.zero;
        // Shift distance: under 12 monsters it is rang+3, otherwise rang+8; with rang 5 this gives
        // 8 or 13.
        float fRang = monster_count < 12 ? rang + 3 : rang + 8;

        for (int i = 0; i < monster_count; i++)
        {
            float x = UnityEngine.Random.Range(pivot.x - rang, pivot.x + rang);
            float z = UnityEngine.Random.Range(pivot.z - rang, pivot.z + rang);
            float y = UnityEngine.Random.Range(-5f, 5f);
            Vector3 pos = new Vector3(x, pivot.y + y, z);

            //控制最小的刷怪范围
            float f = Vector3.Distance(pos, last_pos);
            // A point closer than 8 to the previous point (the first is compared with the origin)
            // or closer than 10 to the player is moved once, by +shift in x and −shift in z,
            // without being checked again.
            if(f < 8 || Vector3.Distance(pos,Player.Instance.GetPos()) < 10)
            {
                pos = new Vector3(x = x + fRang, pivot.y + y, z = z - fRang);
            }
            pos_list.Add(pos);
            last_pos = pos;
        }

        return pos_list;
    }

    //删除刷的怪
    private void DelMissionMonster()
    {
        // Spawned roles are deleted and forgotten, so a later call deletes nothing twice.
        if (spawnMonsters == null)
            return;

        foreach (Role ro in spawnMonsters)
        {
            SceneManager.RoleMan.DelRole(ro);
        }

        spawnMonsters.Clear();

        // Every role GetAllyRole returns for the player is deleted as well.
        List<Role> allys = SceneManager.RoleMan.GetAllyRole(Player.Instance);
        if (allys != null && allys.Count > 0)
        {
            foreach (Role item in allys)
            {
                SceneManager.RoleMan.DelRole(item);
            }
        }
    }
    #endregion

    #endregion

    #region 试炼副本
    /// <summary>
    /// 确认副本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ret"></param>
    /// <param name="taget"></param>
    /// <returns></returns>
    public int OnMessageBox(int id, int ret, GameObject taget)
    {
        // Only the result value 1 enters the drill. Either way the pending ids are cleared, so a
        // later answer cannot reuse the id.
        if (ret == 1)
        {
            Singleton<DrillSystem>.GetInstance().EnterDrill(_AskDrillID);
        }
        _LastInfoID = -1;
        _AskDrillID = -1;
        return 1;
    }

    /// <summary>
    /// Delegate询问提示
    /// </summary>
    /// <param name="id"></param>
    public void ShowAskPlane(int id)
    {
        // -1 is the sentinel for no mission and is ignored.
        if (id == -1)
            return;

        _AskDrillID = id;
        // Any previous box is removed before a new one opens, so at most one ask box is tracked,
        // and _AskDrillID holds the latest id.
        if (_LastInfoID != -1)
            Singleton<MsgBoxs>.GetInstance().RemoveMsgBox(_LastInfoID);

        _LastInfoID = Singleton<MsgBoxs>.GetInstance().MessageBox(drillidx, "即将进入神识之海进行训练，确认进入？", boxPos, OnMessageBox);
    }
    /// <summary>
    /// Screen position passed for the ask box.
    /// </summary>
    private Vector3 boxPos = new Vector3(0,0,-5.6f);
    #endregion
}
