/*
 * Loads map name banners into a list on the instance that calls ReadMapNameInfo. Each banner has
 * an index, a path name, an image path and a delay time. A banner is found by index with a linear
 * scan.
 */
using System.Collections.Generic;

public class MapNameInfo
{
    public int        _index = 0;
    public string    _pathName = null;
    public string    _imagePath = null;
    public float _fDelTime = 0.0f;
    

#region Map
                        public List<MapNameInfo> MapNameInfoList = new List<MapNameInfo>();
                        
#endregion

#region Fun
    public MapNameInfo()
    {
    }
    
    public void ReadMapNameInfo()
    {

        MapNameInfoList.Clear();
        List<string> list = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("MapNameInfo");
                    foreach (string line in list)
                    {
                        // Each line needs four separated values, and the delay must parse as a
                        // float. Nothing here catches a parse failure, so it propagates to the
                        // caller.
                        string[] values = line.Split(CacheData.separator);
                        MapNameInfo MapNameInfoItem = new MapNameInfo();

                        int index = 0;
                        MapNameInfoItem._index = System.Convert.ToInt32(values[index]); index++;
                        MapNameInfoItem._pathName  = (values[index]);index++;
                        MapNameInfoItem._imagePath = (values[index]); index++;
                        MapNameInfoItem._fDelTime = System.Convert.ToSingle(values[index]);
                        MapNameInfoList.Add(MapNameInfoItem);

                    }
    }

    /// <summary>
    /// Returns the first match, or null; with repeated indexes, later rows are unreachable.
    /// </summary>
    public MapNameInfo GetMapNameByType(int nType)
    {
        for (int ii = 0; ii < MapNameInfoList.Count; ++ii)
        {
            if (MapNameInfoList[ii]._index == nType)
            {
                return MapNameInfoList[ii];
            }
        }
        return null;
       
    }
  

    #endregion

}
