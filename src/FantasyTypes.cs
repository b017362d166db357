/*
 * Keeps a list of widget type names that is read from a config text file the first time Data is
 * used. If the file yields nothing, it is rebuilt by reflecting over the assembly that defines
 * CFantasyWidget, writing the base name and every exported subclass name one per line, and then
 * read again. IsTypesDefined and WidgetTypeCount both go through Data, so either one can start
 * this load.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using NS_RoleBaseFun;

public class FantasyTypes : Singleton<FantasyTypes>
{
    List<string> _TypeTable;
    public List<string> Data
    {
        get
        {
            // TypesInitByLoad adds to _TypeTable without creating it, so it has to run after this
            // assignment; the setter skips loading entirely.
            if(_TypeTable == null)
            {
                _TypeTable = new List<string>();
                TypesInitByLoad();
            }
            return _TypeTable;
        }
        set{ _TypeTable = value;}
    }
    string typesname = "FantasyWidgetTypes";
    public bool IsTypesDefined(string name)
    {
        return Data.Contains(name);
    }

    public int WidgetTypeCount
    {
        get { return Data.Count; }
    }

    // init by load
    public void TypesInitByLoad()
    {
        string file = FantasyConfig.typeloadpath + typesname;
        List<string> listAsset = RoleBaseFun.LoadConfInAssets(file);
        if (listAsset == null || listAsset.Count < 1)
        {
            BuildExportWidgetType();
            listAsset = RoleBaseFun.LoadConfInAssets(file);
            if (listAsset == null || listAsset.Count < 1)
            {
                return;
            }
        }
        foreach (string st in listAsset)
        {
            if (string.IsNullOrEmpty(st))
            {
                continue;
            }
            // Blank lines and repeated names are skipped, so each name appears once.
            if (!_TypeTable.Contains(st))
            {
                _TypeTable.Add(st);
            }
        }
        if(_TypeTable.Count < 1)
        {
            Debug.LogError("Fantasy types file error!");
        }
    }

    // export type table
    public bool BuildExportWidgetType()
    {
        Assembly assembly = typeof(CFantasyWidget).Assembly;
        Type[] types = assembly.GetExportedTypes();
        string strtable = "CFantasyWidget";
        // Starts at 1 for the base name, so two subclasses found give a three-line file and a
        // count of 3.
        int count = 1;

        foreach (Type t in types)
        {
            if (t.IsSubclassOf(typeof(CFantasyWidget)))
            {
                strtable += "\n";
                strtable += t.Name;
                ++count;
            }
        }

        string assetpath = Application.dataPath + "/Resources/conf/FantasyWorld/Config/" + typesname + ".txt";
        FileStream file = new FileStream(assetpath, FileMode.Create, FileAccess.ReadWrite);
        StreamWriter f = new StreamWriter(file);
        if (file != null && f != null)
        {
            f.Write(strtable);
            f.Close();
            file.Close();
            Debug.Log("Build and export widget type end ,  Total " + count);
        }
        return true;
    }
}
