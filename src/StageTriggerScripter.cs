/*
 * Runs a fixed list of script-module calls when triggered. On the trigger command, every Item is
 * executed through GameData.Instance.ScrMan.Exec with its one int, then every ItemIntInt with its
 * two ints, and finally OnActive fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("关卡2/简单/触发脚本")]
public class StageTriggerScripter : StageState
{
    #region enum
    protected const int StateActive = 0;
    /// <summary>
    /// Not offered in GetCmds; Excute still accepts it and only sets the state.
    /// </summary>
    public const int StateDisactive = 1;
  
    public override string GetGroup(string str) {return base.GetGroup("关卡2/简单/");}
    public override string GetTitle() { return "触发脚本";}
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string,int>();
        dict.Add("触发",StateActive);
        return dict;
    }
    #endregion

    #region param
    public StageGateTriggerArgsCombine[] OnActive;
    [Serializable]
    public class Item
    {
        public ScrModType m_ScriptMoudle = ScrModType.SMT_HelpEnable;
        public int m_ScriptData = -1;
    }
    public Item[] m_Items;
    [Serializable]
    public class ItemIntInt
    {
        public ScrModType m_ScriptMoudle = ScrModType.SMT_HelpEnable;
        public int m_ScriptIntOne = -1;
        public int m_ScriptIntTwo = -1;
    }
    public ItemIntInt[] m_ItemsIntInt;
    #endregion
    #region UntiyOverFunc
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            // The state is left at StateDisactive and is not checked here, so each trigger command
            // runs all items again.
            m_State = StateDisactive;
            // Both arrays must be assigned, because foreach over a null array throws. Single-int
            // items always run before two-int items.
            foreach (Item item in m_Items)
            {
                // The enum is cast to its int value to select the module.
                GameData.Instance.ScrMan.Exec((int)item.m_ScriptMoudle, item.m_ScriptData);
            }

            foreach(ItemIntInt item in m_ItemsIntInt)
            {
                GameData.Instance.ScrMan.Exec((int)item.m_ScriptMoudle, item.m_ScriptIntOne,item.m_ScriptIntTwo);
            }
            
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive)
        {
            m_State = StateDisactive;
        }
        return true;
    }

    #endregion
}
