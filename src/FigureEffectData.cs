/*
 * Loads the equipment visual-effect table once at construction, keyed by figure id. Each record is
 * seven consecutive cells from the loader's flat list: the figure id, three effect ids stored
 * under weapon-slot keys, then the attacked, attacked-dead and material ids. Lookups return either
 * the whole Data or one of its ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class FigureEffectData : Singleton<FigureEffectData>
{
    private const String CONFIG_PATH = "conf/FigureEffect";

    private Dictionary<int, Data> effectData = new Dictionary<int, Data>();

    public FigureEffectData()
    {
        this.ReadConfig();
    }

    public Data GetEffectInfo(int id)
    {
        if (effectData.ContainsKey(id))
        {
            return effectData[id];
        }
        return null;
    }

    /// <summary>
    /// A missing figure id returns 0, which cannot be told apart from a configured 0.
    /// </summary>
    public int GetAttackedEffectId(int id)
    {
        if (effectData.ContainsKey(id))
        {
            Data data = effectData[id];
            return data.AttackedEffectId;
        }
        return 0;
    }

    public int GetAttackedDeadId(int id)
    {
        if (effectData.ContainsKey(id))
        {
            Data data = effectData[id];
            return data.AttackedDeadId;
        }
        return 0;
    }

    public int GetEffectMaterialId(int id)
    {
        if (effectData.ContainsKey(id))
        {
            Data data = effectData[id];
            return data.EffectMaterialId;
        }
        return 0;
    }

    private void ReadConfig()
    {
        List<String> infoList = UtilityLoader.LoadConfText(CONFIG_PATH);
        if (infoList.Count == 0)
        {
            return;
        }
        int index = 0;
        while (index < infoList.Count)
        {
            Data data = new Data();
            data.ReadConfig(infoList, ref index);
            // A repeated figure id makes Add throw and stops the load.
            effectData.Add(data.FigureID, data);
        }
    }

    public class Data
    {
        public int AttackedEffectId;
        public int AttackedDeadId;
        public int EffectMaterialId;

        /// <summary>
        /// This is filled only by ReadConfig. Calling ReadConfig twice on one Data would make Add
        /// throw on the repeated slot keys.
        /// </summary>
        private Dictionary<EquipCfgType, int> effectID = new Dictionary<EquipCfgType, int>();

        public Data() { }

        public int FigureID { get; private set; }

        /// <summary>
        /// Exposes the internal dictionary itself, so callers that change it alter the loaded
        /// table.
        /// </summary>
        public Dictionary<EquipCfgType, int> EffectID { get { return effectID; } }

        public void ReadConfig(List<String> infoList, ref int index)
        {
            int effectId = 0;
            this.FigureID = int.Parse(infoList[index++]);
            // The three slot columns map, in order, to EQCHILD_CT_WEAPON, EQCHILD_CT_MAGICWEAPON
            // and EQCHILD_CT_DWEAPON.
            effectId = int.Parse(infoList[index++]);
            effectID.Add(EquipCfgType.EQCHILD_CT_WEAPON, effectId);
            effectId = int.Parse(infoList[index++]);
            effectID.Add(EquipCfgType.EQCHILD_CT_MAGICWEAPON, effectId);
            effectId = int.Parse(infoList[index++]);
            effectID.Add(EquipCfgType.EQCHILD_CT_DWEAPON, effectId);
            this.AttackedEffectId = int.Parse(infoList[index++]);
            this.AttackedDeadId = int.Parse(infoList[index++]);
            this.EffectMaterialId = int.Parse(infoList[index++]);
        }
    }

}
