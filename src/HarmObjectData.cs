/*
 * Loads the harm-object table from a text resource once, on construction, into a dictionary keyed
 * by ID, and serves rows by ID. Each line is split on tabs into ID, a skipped second column,
 * ResourceId, Type, and the remaining columns parsed by HarmMonoData.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class HarmObjectData : Singleton<HarmObjectData>
{
    private const string CONFIG_PATH = "conf/HarmObjectTable";

    Dictionary<int, Data> harmObjectData = new Dictionary<int, Data>();

    public HarmObjectData()
    {
        ReadConfig();
    }

    public Data GetData(int id)
    {
        // Returns null for an unknown ID, and for every ID if the resource failed to load.
        if (harmObjectData.ContainsKey(id))
            return harmObjectData[id];

        return null;
    }

    private void ReadConfig()
    {
        TextAsset txt = ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset)) as TextAsset;
        if (txt == null)
            return;

        using (StringReader sr = new StringReader(txt.text))
        {
            while (sr.Peek() >= 0)
            {
                string line = sr.ReadLine();
                line = line.Trim();
                // Lines starting with # are comments; blank lines are skipped.
                if (line.StartsWith("#") || string.IsNullOrEmpty(line) || line.StartsWith("\n"))
                    continue;

                Data d = new Data();
                d.ReadData(line);
                // A duplicate ID makes Dictionary.Add throw, which stops the load.
                harmObjectData.Add(d.ID, d);
            }
        }
    }

    public class Data
    {
        public Data()
        {

        }

        public int ID { get; private set; }
        public int ResourceId { get; private set; }

        public int Type { get; private set; }

        public HarmMonoData harmData { get; private set; }

        public void ReadData(string line)
        {
            // Empty cells are dropped, so an empty column shifts every later value one place left.
            string[] strs = line.Split(new char[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int i = 0;
            ID = int.Parse(strs[i++]);
            i++;

            ResourceId = int.Parse(strs[i++]);
            Type = int.Parse(strs[i++]);

            harmData = new HarmMonoData();
            harmData.ReadData(strs, ref i);
        }
    }
}
