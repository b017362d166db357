/*
 * Caches hit rules read once from a text asset, one tab-separated row per rule, skipping comment
 * and blank lines. Each row is keyed by its rule id and attack id folded into one number. A row
 * carries fixed settings followed by any number of attack-type-to-reaction pairs. Lookup rebuilds
 * the key with the same GetDataID.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtility;

public class HurtRuleData:Singleton<HurtRuleData>
{

    private const string CONFIG_PATH = "conf/AttackAndHurt/HurtRule";


    private Dictionary<int, Data> hurtRuleData = new Dictionary<int, Data>();

    public HurtRuleData()
    {
        ReadData();
    }

    public Data GetData(int hurtRule,int attackId)
    {
        int id = GetDataID(hurtRule,attackId);
        if ( hurtRuleData.ContainsKey( id ) )
        {
            return hurtRuleData[ id ];
        }

        return null;
    }


    private void ReadData()
    {

        TextAsset asset = (TextAsset)ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset));
        // A missing asset leaves the cache empty.
        if (asset == null)
            return;

        using (StringReader stringReader = new StringReader(asset.text))
        {
            while (stringReader.Peek() >= 0)
            {
                string line = stringReader.ReadLine();
                line = line.Trim();
                if (line.StartsWith("#") || string.IsNullOrEmpty(line) || line.StartsWith("\n"))
                    continue;

                Data data = new Data();

                data.ReadData(line);

                hurtRuleData.Add(data.ID, data);
            }
        }
    }

    public static int GetDataID(int ruleID,int hurtID)
    {
        // Rule 3 with hurt id 7 gives 3 * 100 + 7 = 307; keys stay distinct only while the hurt id
        // is 0 to 99.
        return ruleID*100+hurtID;
    }

    public class Data
    {
        public Dictionary<int, int> HurtChangeRule = new Dictionary<int, int>();

        public int ID { get; private set; }

        public int SkipID { get; private set; }

        public int HurtBevID { get; private set; }

        public float Level { get; private set; }

        public int MaxHurtAmount { get; private set; }

        public float ClearHurtCountTime { get; private set; }

        public int BuffID { get; private set; }

        public bool IsInvincible { get; private set; }

        public void ReadData(string line)
        {
            // The split drops empty cells, so no column may be left blank or every later column
            // shifts.
            string[] values = line.Split(new char[] { '\r', '\n', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);

            int index = 0;
            int attackRule = int.Parse(values[index++]);
            int attackId = int.Parse(values[index++]);
            ID = GetDataID(attackRule, attackId);
            SkipID = int.Parse(values[index++]);
            HurtBevID = int.Parse(values[index++]);
            Level = float.Parse(values[index++]);
            MaxHurtAmount = int.Parse(values[index++]);
            ClearHurtCountTime = float.Parse(values[index++]);
            BuffID = int.Parse(values[index++]);
            // Only cells starting with upper-case TRUE count as invincible.
            IsInvincible = values[index++].StartsWith("TRUE") ? true : false;

            // The remaining values are read two at a time, attack type then reaction, so they must
            // come in pairs. A repeated attack type within one row makes Add throw.
            while (index < values.Length)
            {
                int attackType = int.Parse(values[index++]);
                int hurtAction = int.Parse(values[index++]);

                HurtChangeRule.Add( attackType, hurtAction );

            }
        }
    }
}
