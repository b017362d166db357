/*
 * Loads the monster spawn behaviour table once, at construction, from a text asset and serves
 * entries by id. Each non-comment line is split into cells. The first cell is the id, the second
 * picks a RoleBornBev subtype through RoleBornBevFactory, and that object parses the remaining
 * cells itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BornData : Singleton<BornData>
{
    private const String CONFIG_PATH = "conf/MonsterBorn";

    public const int DEFAULT_BORN_BEV = 100;

    private Dictionary<int, RoleBornBev> bornData = new Dictionary<int, RoleBornBev>();

    public BornData()
    {
        ReadData();
    }

    public RoleBornBev GetData(int id)
    {
        if (!bornData.ContainsKey(id))
        {
            return null;
        }
        // Callers get what Clone returns, not the stored entry, and a missing id yields null.
        return bornData[id].Clone();
    }

    private void ReadData()
    {
        TextAsset asset = (TextAsset)ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset));
        using (StringReader sr = new StringReader(asset.text))
        {
            while (sr.Peek() >= 0)
            {
                String line = sr.ReadLine();
                line = line.Trim();
                if (line.StartsWith("#") || String.IsNullOrEmpty(line) || line.StartsWith("\n"))
                {
                    continue;
                }

                // Empty cells are dropped, so a blank column shifts every later value one place
                // left.
                String[] strArray = line.Split(new char[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int index = 0;
                int id = int.Parse(strArray[index++]);
                int type = int.Parse(strArray[index++]);
                RoleBornBev bev = RoleBornBevFactory.CreatRoleBornBev((BORN_BEV_TYPE)type);
                bev.ReadData(strArray, ref index);
                bornData.Add(id, bev);
            }
        }
    }
}
