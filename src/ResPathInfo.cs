/*
 * One row of the map and object resource path tables (conf/maprespath, conf/objrespath): an
 * integer id and the Resources path of its prefab, two cells per record.
 */
using System;
using System.Collections.Generic;

public class ResPathInfo
{
    public int ID;
    public string Path;

    public ResPathInfo()
    {
    }

    /// <summary>
    /// Consumes two cells from index and moves index past them; a non-numeric id throws.
    /// </summary>
    public void TextRead(List<string> infoList, ref int index)
    {
        ID = Convert.ToInt32(infoList[index++]);
        Path = infoList[index++];
    }
}
