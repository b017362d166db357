/*
 * Loads loading-screen tips, each an index and a text, into a list on the instance that calls
 * ReadLoadInfo. A tip is found by index by scanning that list.
 */
using System.Collections.Generic;

public class LoadingInfo
{
    public int        _index = 0;
    public string    _str = null;
    


#region Map
                            public List<LoadingInfo> LoadInfoList = new List<LoadingInfo>();

                        
#endregion

#region Fun
    public LoadingInfo()
    {
    }
    
    public void ReadLoadInfo()
    {

        // Clearing first makes repeated calls reload instead of appending.
        LoadInfoList.Clear();
        List<string> list = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("LoadInfo");
                    foreach (string line in list)
                    {
                        // Each line needs at least two separated values. Nothing here catches
                        // exceptions, so a bad row stops the load and the exception reaches the
                        // caller.
                        string[] values = line.Split(CacheData.separator);
                        LoadingInfo LoadingInfoItem = new LoadingInfo();

                        int index = 0;
                        LoadingInfoItem._index = System.Convert.ToInt32(values[index]); index++;
                        LoadingInfoItem._str  = (values[index]);
                        LoadInfoList.Add(LoadingInfoItem);
                    }
    }

    public LoadingInfo GetLoadByType(int nType)
    {
        for (int ii = 0; ii < LoadInfoList.Count; ++ii)
        {
            if (LoadInfoList[ii]._index == nType)
            {
                return LoadInfoList[ii];
            }
        }
        return null;
    }

    #endregion

}
