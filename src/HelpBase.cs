/*
 * Tracks tutorial guide state for the player: a stage number per guide, an arrow position and UI
 * size per guide, and a group of guide entries, each with a finished flag and its running manager.
 * The shared object is reached through the current Player's _helpBase. Switching guides makes
 * every other running manager exit and marks one-time guides finished. Only the finished flags go
 * into HelpSaveData, and PushData restores them into a group whose entries have no managers.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

public class HelpBase
{
    /// <summary>
    /// Static, so one value is shared by every HelpBase instance.
    /// </summary>
    public static int _iId = 0;//当前操作的引导ID

    public GameObject _go;

    /// <summary>
    /// Keyed by guide ID; PutArrowData fills this and _helpArrowRect in step, so an ID present in
    /// one is present in the other.
    /// </summary>
    public Dictionary<int, Vector3> _helpArrowPos = new Dictionary<int, Vector3>();//引导指向
    public Dictionary<int, Vector2> _helpArrowRect = new Dictionary<int, Vector2>();//引导宽高

    /// <summary>
    /// Guide ID to stage number; -1 marks a finished stage and a missing key reads back as -2
    /// through GetTecState.
    /// </summary>
    public Dictionary<int, int> _helpTec = new Dictionary<int, int>();//引导特效
    public List<GameObject> _helpGo = new List<GameObject>();//引导需要销毁的物体


    /// <summary>
    /// 设置阶段
    /// </summary>
    /// <param name="id"></param>
    /// <param name="step"></param>
    public void SetTecState(int id, int step)
    {
        // Adds a missing key or overwrites an existing one, so repeated calls for the same ID
        // simply keep the latest stage.
        if (!_helpTec.ContainsKey(id))
        {
            _helpTec.Add(id, step);
        }
        else
        {
            _helpTec[id] = step;
        }
    }


    /// <summary>
    /// 获取阶段默认-2
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetTecState(int id)
    {
        // -2 separates "never set" from -1, which marks a finished stage.
        if (!_helpTec.ContainsKey(id))
        {
            return -2;
        }
        else
        {
            return _helpTec[id];
        }
    }
    /// <summary>
    /// 是否还有存在的阶段-1:结束 其他:阶段
    /// </summary>
    /// <returns></returns>
    public bool HaveTec()
    {
        // Only values of 0 or more count as active, so -1 (finished) entries are ignored; for
        // example {5:-1, 7:2} returns true and {5:-1} returns false.
        foreach (KeyValuePair<int, int> pair in _helpTec)
        {
            if (pair.Value >= 0)
            {
                return true;
            }
        }
        return false;
    }
    public static HelpBase Instance()
    {
        // Goes through the current Player, so every caller of Instance gets the same object while
        // that player is current.
        Player play = Player.Instance;
        return play._helpBase;
    }
    /// <summary>
    /// 压入需要记录的箭头位置以及UI大小
    /// </summary>
    public void PutArrowData(int id, Vector3 v3, Vector2 width, bool once)
    {
        // With once set, the first recorded value wins: putting position A for ID 5 and then B
        // with once true keeps A, while once false replaces it with B.
        if (!_helpArrowPos.ContainsKey(id))
        {
            _helpArrowPos.Add(id, new Vector3());
            _helpArrowPos[id] = v3;
        }
        else if (!once)
        {
            _helpArrowPos[id] = v3;
        }
        // Size follows the same first-wins or overwrite rule as the position, applied
        // independently.
        if (!_helpArrowRect.ContainsKey(id))
        {
            _helpArrowRect.Add(id, width);
        }
        else if (!once)
        {
            _helpArrowRect[id] = width;
        }
    }
    public void PutArrowData(int id, GameObject obj, bool once)
    {
        // The size comes from the UIButton's width and height and the position from the object's
        // world transform; objects without a UIButton are logged and not recorded.
        UIButton btn = obj.GetComponent<UIButton>();
        if (btn != null)
        {
            PutArrowData(id, obj.transform.position, new Vector2(btn.width, btn.height), once);
        }
        else
        {
            Debug.LogError("Wrong");
            return;
        }

    }
    /// <summary>
    /// 更换引导ID时结束其他引导,一次性引导标记为完成
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="isOnce"></param>
    public bool ChangeHelp(int id, string name, bool isOnce)
    {
        // This enumerates m_HelpGroup directly, so the dictionary must not gain or lose entries
        // during the loop or enumeration throws; the entry for id itself is left untouched.
        foreach (var pair in m_HelpGroup)
        {
            if (pair.Key != id)
            {
                // Entries restored by PushData have no manager, so they are skipped until one is
                // assigned.
                if (pair.Value.manager != null && pair.Value.manager.gameObject != null)
                {
                    // A one-time guide is marked finished before its manager exits, so the flag is
                    // saved even though the guide was cut short.
                    if (pair.Value.manager.m_Info.m_Once)
                    {
                        pair.Value.finished = true;
                    }
                    pair.Value.manager.ExitEx();
                }
            }
        }
        // The result is always true.
        return true;
    }
    public Dictionary<int, HelpItem> m_HelpGroup = new Dictionary<int, HelpItem>();//引导组~
    /// <summary>
    /// The finished flag is saved and loaded; the manager reference exists only at runtime.
    /// </summary>
    public class HelpItem
    {
        public bool finished;
        public HelpManager manager;
    }
    /// <summary>
    /// 血量是否足够
    /// </summary>
    /// <returns></returns>
    public bool GetHp()
    {
        // The player, its attribute module, or both being missing all give false.
        Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (player != null)
        {
            ModAttribute att = player.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            if (att != null)
            {
                // True when current HP is above 30% of max or the chapter attribute is not 1; for
                // example, with max 1000 and current 300 in chapter 1, 300 > 300 fails and the
                // result is false, while in chapter 2 the result is true.
                if (player.GetCurHp() > player.GetMaxHp() * 0.3f || (int)att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CHAPTER) != 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// 加载数据
    /// </summary>
    /// <param name="data"></param>
    public void PushData(HelpSaveData data)
    {
        // This writes into the group of Player.Instance rather than this object's own field, and
        // Clear drops any managers that were attached before the new entries are added.
        Player.Instance._helpBase.m_HelpGroup.Clear();
        foreach (var pair in data._helpGroup)
        {
            // Each restored item carries only its finished flag; a duplicate key in the data would
            // make Add throw, but the source is itself a dictionary, so keys arrive unique.
            Player.Instance._helpBase.m_HelpGroup.Add(pair.Key, new HelpBase.HelpItem() { finished = pair.Value });
        }
    }
}
[Serializable]
public class HelpSaveData
{
    /// <summary>
    /// Guide ID to finished flag; this is what GetHelpSD fills and PushData reads back.
    /// </summary>
    public Dictionary<int, bool> _helpGroup = new Dictionary<int, bool>();
    public Dictionary<int, string> _helpManager = new Dictionary<int, string>();
    /// <summary>
    /// 保存当前引导检测数据
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public static HelpSaveData GetHelpSD(Player player)
    {

        // The player argument is used only for this null check; the entries are read from
        // Player.Instance.
        if (player == null)
            return null;
        HelpSaveData data = new HelpSaveData();
        data.Clear();
        foreach (var pair in Player.Instance._helpBase.m_HelpGroup)
        {
            // Only finished flags are copied; managers and stage numbers are not part of the saved
            // data.
            data._helpGroup.Add(pair.Key, pair.Value.finished);
        }
        return data;
    }
    public void Clear()
    {
        _helpGroup.Clear();
        _helpManager.Clear();
    }
}
/// <summary>
/// Fixed guide IDs under named constants; the names do not follow the numeric order of their
/// values, so compare guides by value rather than by name.
/// </summary>
public class HelpIDS
{
    //新手引导
    public const int HelpID0001 = 1000206;//主线任务引导
    public const int HelpID0004 = 1000023;//右边快捷功能引导
    public const int HelpID0003 = 1000209;//技能区域移动区域引导
    public const int HelpID0002 = 1000210;//技能按钮引导
    public const int HelpID0011 = 1000016;//强化引导
    public const int HelpID0015 = 1000233;//自动战斗引导
    public const int HelpID0013 = 1000080;//坐骑引导
    public const int HelpID0012 = 1000081;//坐骑进阶引导
    public const int HelpID0021 = 1000029;//镶嵌
    public const int HelpID0024 = 1000251;//强化
    public const int HelpID0022 = 1000250;//洗练
    public const int HelpID0023 = 1000255;//进阶
    public const int HelpID0031 = 1000031;//宝石引导
    public const int HelpID0034 = 1000252;//洗练引导
    public const int HelpID0033 = 1000253;//强化引导
    public const int HelpID0032 = 1000258;//进阶引导
    public const int HelpID0041 = 1000410;
    public const int HelpID0044 = 1000411;
    public const int HelpID0045 = 1000412;
    public const int HelpID0046 = 1000414;
    public const int HelpID0042 = 1000416;
    public const int HelpID0043 = 1000417;
    public const int HelpID0047 = 6000001;
    public const int HelpID0048 = 6000002;
    public const int helpID0049 = 6000003;
    public const int HelpID00492 = 6000005;
    public const int HelpID0051 = 1000018;//镶嵌引导
    public const int HelpID0052 = 1000021;//镶嵌引导2
    public const int HelpID0053 = 1000022;//镶嵌引导3
    public const int HelpID0054 = 1000201;//打开镶嵌按钮
    public const int HelpID0061 = 1000049;//设置头像框引导
    public const int HelpID0062 = 1000382;//新手送小贴士
    public const int HelpID0063 = 1000100;//装备淬火引导
    public const int HelpID00700 = 2000029;//开启人物面板引导
    public const int HelpID00701 = 2000030;//洗练按钮引导
    public const int HelpID00702 = 2000031;//罪恶值圆形按钮引导
    public const int HelpID00703 = 2000129;//洗练引导 改
    public const int HelpID00704 = 2000017;//精锤引导
    public const int HelpID00705 = 2000018;//宝石引导1开启
    public const int HelpID00706 = 2000019;//宝石引导2点击木槽位红点
    public const int HelpID00707 = 2000020;//宝石引导3点击绝世红宝石
    public const int HelpID00708 = 2000021;//宝石引导4点击宝石镶嵌
    public const int HelpID00709 = 2000022;//法师符文简介引导
    public const int HelpID00710 = 2000023;//法师符文引导
    public const int HelpID00711 = 2000024;//法师符文点击符文按钮1
    public const int HelpID00712 = 2000025;//法师符文点击符文按钮2
    public const int HelpID00713 = 2000026;//法师符文点击符文按钮3
    public const int HelpID00714 = 2000027;//法师符文点击符文按钮4
    public const int HelpID00715 = 2000028;//法师符文点击符文按钮5

    public const int HelpID1001 = 1000074;
    public const int HelpID1002 = 1000042;
    public const int HelpID1003 = 1000003;
    public const int HelpID1004 = 1000011;
    public const int HelpID1005 = 1000012;
    public const int HelpID1006 = 1001011;
    public const int HelpID1007 = 1000827;//勋章升级
    public const int HelpID1008 = 1000828;//勋章升级
    public const int HelpID1009 = 1000829;//勋章强度
    //公会活动
    public const int HelpID1010 = 1000600;
    public const int HelpID1011 = 1000601;
    public const int HelpID1012 = 1000602;
    public const int HelpID1013 = 1000603;
    public const int HelpID1014 = 1000604;
    public const int HelpID1015 = 1000832;//公会活动高亮引导
    public const int HelpID1016 = 1000835;
    public const int HelpID1017 = 1000836;

    public const int HelpID1018 = 1000047;//自选频道引导
}
