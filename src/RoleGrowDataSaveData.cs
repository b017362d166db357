/*
 * Holds a serializable snapshot of a character's guide flags, seen-item lists, bar layout values
 * and growth counters. GetRoleGrowDataSaveSD builds one from the player's live m_RoleGrowDatas: it
 * resets a new instance with Clear, then copies each field across. Clear on its own is the reset
 * path. The collections are shared by reference with the live data rather than duplicated, so the
 * snapshot and the player see the same lists and dictionary.
 */
using System.Collections.Generic;
#region 引导系统

//人物成长引导数据
[System.Serializable]
public class RoleGrowDataSaveData
{
    /// <summary>
    /// Each bFirst flag starts false and, going by its own comment, records a guide step already
    /// done. Clear sets every one of them back to false.
    /// </summary>
    public bool bFirstPickPill;         //丹药选择完成
    public bool bFirstPickWeapon;       //武器选择完成
    public bool bFirstPickClothes;      //衣服选择完成
    public bool bFirstPropsPlane;       //道具界面
    public bool bFirstAdeptTalentPlane; //奇遇界面
    public bool bFirstEquipPlane;       //装备界面
    public bool bFirstGUIPlayerSkill;   //功法界面
    public bool bFirstSynopsisPlane;    //简介界面
    public bool bFirstSystemPlane;      //系统界面
    public bool bFirstHerbal;           //炼制界面
    public bool bFirstPickMagicWeapon;  //选择法宝界面
    public bool bFirstPickZWeapon;       //普通武器选择完成
    public bool bFirstTask;             //第一次任务

    //炼制操作标识
    public bool bHunzhi; //魂值
    public bool bFuzhi; //副职
    public bool bNQ;
    public bool bSkill;


    /// <summary>
    /// Holds 0 on construction, but Clear sets it to 3, so any cleared instance starts with 3.
    /// </summary>
    public int dan_count;               //本次丹方拥有数量
    public bool bFirstMission;          //任务引导
    public bool bAmulet;                //符箓引导 
    public bool bWare;                  //进阶引导
    public bool bCQQ;                   
    public bool bLZKL;
    public bool bSJH;
    public bool bKL;
    
    /// <summary>
    /// Unlike the other bar sizes, it has no initializer, so a new instance holds 0 until Clear
    /// sets it to 7.25.
    /// </summary>
    public float MPBK;

    /// <summary>
    /// Keyed by int. Clear empties this dictionary in place rather than replacing it, so anything
    /// else holding the same dictionary sees it emptied too.
    /// </summary>
    public Dictionary<int, bool> _dicNPC = new Dictionary<int, bool>();

    //道具背包显示过得项
    public List<string> m_EquipItmeInfo_NEW = new List<string>();
    public List<string> m_PropItmeInfo_NEW = new List<string>();
    public List<string> m_GBItmeInfo_NEW = new List<string>();
    public List<string> m_GFItmeInfo_NEW = new List<string>();

    public List<string> _Pick = new List<string>();
    //记录界面位置及大小
    public float HP = 7.15f;
    public float HPBK = 7.89f;
    public float MP = 6.35f;
    public float HP_pos = 1.326496f;
    public float HPBK_pos = 1.670865f;
    public float MP_pos = 0.940154f;
    public float MPBK_pos = 1.336201f;

    public int JINGJIE_Shen;
    public int JINGJIE_Ti;
    /// <summary>
    /// Both start as the same resource path, and Clear restores that path. The two Count strings
    /// start empty.
    /// </summary>
    public string m_proE = "EZGUI/Main/AlphaTrans";
    public string m_proR = "EZGUI/Main/AlphaTrans";
    public float FuNum;
    /// <summary>
    /// Starts at 1 while FuNum starts at 0, and Clear restores both values.
    /// </summary>
    public float MaxFuNum = 1f;
    public string m_proECount = string.Empty;
    public string m_proRCount = string.Empty;
    public float Skill_enager;
    public bool NQTip;

    /// <summary>
    /// Unsigned 64-bit counters. Both start at 0 and Clear resets them to 0.
    /// </summary>
    public ulong E;
    public ulong R;


    /// <summary>
    /// Returns null when there is no player or the player has no growth data, so callers must check
    /// the result. Otherwise the value fields are copies: changing HP on the result leaves the
    /// player's HP alone.
    /// </summary>
    public static RoleGrowDataSaveData GetRoleGrowDataSaveSD(Player player)
    {
        if (player == null || player.m_RoleGrowDatas == null)
        {
            return null;
        }

        RoleGrowDataSaveData tRoleGrowDataSaveSD = new RoleGrowDataSaveData();
        // Resets the fresh instance to its defaults before the copy. Every field Clear sets is
        // then overwritten, except bFirstTask, which is not copied and so is always false in the
        // result.
        tRoleGrowDataSaveSD.Clear();
        
        tRoleGrowDataSaveSD.bFirstPickPill = player.m_RoleGrowDatas.bFirstPickPill;
        tRoleGrowDataSaveSD.bFirstPickWeapon = player.m_RoleGrowDatas.bFirstPickWeapon;
        tRoleGrowDataSaveSD.bFirstPickClothes = player.m_RoleGrowDatas.bFirstPickClothes;
        tRoleGrowDataSaveSD.bFirstPropsPlane = player.m_RoleGrowDatas.bFirstPropsPlane;
        tRoleGrowDataSaveSD.bFirstAdeptTalentPlane = player.m_RoleGrowDatas.bFirstAdeptTalentPlane;
        tRoleGrowDataSaveSD.bFirstEquipPlane = player.m_RoleGrowDatas.bFirstEquipPlane;
        tRoleGrowDataSaveSD.bFirstGUIPlayerSkill = player.m_RoleGrowDatas.bFirstGUIPlayerSkill;
        tRoleGrowDataSaveSD.bFirstSynopsisPlane = player.m_RoleGrowDatas.bFirstSynopsisPlane;
        tRoleGrowDataSaveSD.bFirstSystemPlane = player.m_RoleGrowDatas.bFirstSystemPlane;
        tRoleGrowDataSaveSD.bFirstHerbal = player.m_RoleGrowDatas.bFirstHerbal;
        tRoleGrowDataSaveSD.dan_count = player.m_RoleGrowDatas.dan_count;
        tRoleGrowDataSaveSD.bFirstMission = player.m_RoleGrowDatas.bFirstMission;
        tRoleGrowDataSaveSD.bAmulet = player.m_RoleGrowDatas.bAmulet;
        tRoleGrowDataSaveSD.bWare = player.m_RoleGrowDatas.bWare;
        tRoleGrowDataSaveSD.bFirstPickMagicWeapon = player.m_RoleGrowDatas.bFirstPickMagicWeapon;
        tRoleGrowDataSaveSD.bFirstPickZWeapon = player.m_RoleGrowDatas.bFirstPickZWeapon;
        tRoleGrowDataSaveSD.bCQQ = player.m_RoleGrowDatas.bCQQ;
        tRoleGrowDataSaveSD.bLZKL = player.m_RoleGrowDatas.bLZKL;
        tRoleGrowDataSaveSD.bSJH = player.m_RoleGrowDatas.bSJH;
        tRoleGrowDataSaveSD.bKL = player.m_RoleGrowDatas.bKL;
        // The dictionary here and the five lists below are assigned by reference, not copied.
        // Clearing or editing them through the snapshot therefore changes the player's data, and
        // the other way round.
        tRoleGrowDataSaveSD._dicNPC = player.m_RoleGrowDatas._dicNPC;
        tRoleGrowDataSaveSD.bFuzhi = player.m_RoleGrowDatas.bFuzhi;
        tRoleGrowDataSaveSD.bHunzhi = player.m_RoleGrowDatas.bHunzhi;
        tRoleGrowDataSaveSD.bSkill = player.m_RoleGrowDatas.bSkill;
        tRoleGrowDataSaveSD.bNQ = player.m_RoleGrowDatas.bNQ;
        tRoleGrowDataSaveSD.m_EquipItmeInfo_NEW = player.m_RoleGrowDatas.m_EquipItmeInfo_NEW;
        tRoleGrowDataSaveSD.m_PropItmeInfo_NEW = player.m_RoleGrowDatas.m_PropItmeInfo_NEW;
        tRoleGrowDataSaveSD.m_GBItmeInfo_NEW = player.m_RoleGrowDatas.m_GBItmeInfo_NEW;
        tRoleGrowDataSaveSD.m_GFItmeInfo_NEW = player.m_RoleGrowDatas.m_GFItmeInfo_NEW;
        tRoleGrowDataSaveSD._Pick = player.m_RoleGrowDatas._Pick;
        tRoleGrowDataSaveSD.HP = player.m_RoleGrowDatas.HP;
        tRoleGrowDataSaveSD.HPBK = player.m_RoleGrowDatas.HPBK;
        tRoleGrowDataSaveSD.MP = player.m_RoleGrowDatas.MP;
        tRoleGrowDataSaveSD.MPBK = player.m_RoleGrowDatas.MPBK;
        tRoleGrowDataSaveSD.HP_pos = player.m_RoleGrowDatas.HP_pos;
        tRoleGrowDataSaveSD.HPBK_pos = player.m_RoleGrowDatas.HPBK_pos;
        tRoleGrowDataSaveSD.MP_pos = player.m_RoleGrowDatas.MP_pos;
        tRoleGrowDataSaveSD.MPBK_pos = player.m_RoleGrowDatas.MPBK_pos;
        tRoleGrowDataSaveSD.JINGJIE_Shen = player.m_RoleGrowDatas.JINGJIE_Shen;
        tRoleGrowDataSaveSD.JINGJIE_Ti = player.m_RoleGrowDatas.JINGJIE_Ti;
        tRoleGrowDataSaveSD.m_proE = player.m_RoleGrowDatas.m_proE;
        tRoleGrowDataSaveSD.m_proR= player.m_RoleGrowDatas.m_proR;
        tRoleGrowDataSaveSD.FuNum = player.m_RoleGrowDatas.FuNum;
        tRoleGrowDataSaveSD.MaxFuNum = player.m_RoleGrowDatas.MaxFuNum;
        tRoleGrowDataSaveSD.m_proECount = player.m_RoleGrowDatas.m_proECount;
        tRoleGrowDataSaveSD.m_proRCount = player.m_RoleGrowDatas.m_proRCount;
        tRoleGrowDataSaveSD.Skill_enager = player.m_RoleGrowDatas.Skill_enager;
        tRoleGrowDataSaveSD.NQTip = player.m_RoleGrowDatas.NQTip;
        tRoleGrowDataSaveSD.R = player.m_RoleGrowDatas.R;
        tRoleGrowDataSaveSD.E = player.m_RoleGrowDatas.E;
        return tRoleGrowDataSaveSD;
    }

    /// <summary>
    /// Resets every field to its default value. The dictionary and lists are emptied in place, so
    /// when they are shared with the live player data, that data is emptied as well.
    /// </summary>
    public void Clear()
    {
        bFirstPickPill = false;
        bFirstPickWeapon = false;
        bFirstPickClothes = false;
        bFirstPropsPlane = false;
        bFirstAdeptTalentPlane = false;
        bFirstEquipPlane = false;
        bFirstGUIPlayerSkill = false;
        bFirstSynopsisPlane = false;
        bFirstSystemPlane = false;
        bFirstHerbal = false;
        dan_count = 3;
        bFirstMission = false;
        bAmulet = false;
        bWare = false;
        bFirstPickZWeapon = false;
        bFirstPickMagicWeapon = false;
        bCQQ = false;
        bLZKL = false;
        bSJH = false;
        bKL = false;
        bFirstTask = false;
        bNQ = false;
        bSkill = false;
        bHunzhi = false;
        bFuzhi = false;

        _dicNPC.Clear();

        m_EquipItmeInfo_NEW.Clear();
        m_PropItmeInfo_NEW.Clear();
        m_GBItmeInfo_NEW.Clear();
        m_GFItmeInfo_NEW.Clear();
        _Pick.Clear();
        HP = 7.15f;
        HPBK = 7.89f;
        MP = 6.35f;
        MPBK = 7.25f;
        HP_pos = 1.326496f;
        HPBK_pos = 1.670865f;
        MP_pos = 0.940154f;
        MPBK_pos = 1.336201f;
        JINGJIE_Shen = 0;
        JINGJIE_Ti = 0;
        m_proE = "EZGUI/Main/AlphaTrans";
        m_proR = "EZGUI/Main/AlphaTrans";
        m_proECount = string.Empty;
        m_proRCount = string.Empty;
        FuNum = 0;
        MaxFuNum = 1;
        Skill_enager = 0;
        NQTip = false;
        E = 0;
        R = 0;
    }
}
#endregion
