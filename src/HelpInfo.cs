/*
 * Loads tutorial hint definitions from a config file into a list held on one HelpInfo instance. A
 * hint is found by its id with a linear scan of that list. Each row becomes its own HelpInfo whose
 * fields are the columns in a fixed order, and the list on those row objects stays empty.
 * ReadHelpInfo must run before GetHelpByType can return anything.
 */
using System.Collections.Generic;

public class HelpInfo
{
    
    public int              m_ID = 0;               //ID
    public string           _pathName = null;       //资源路径
    public bool             m_Stop = false;         //停止动作，可以作为选项
    public bool             m_Once = false;//是否是一次性帮助
    public float            _fDelTime = 0.0f;       //犹豫时间
    public int              _iKey;                  //关闭帮助按键
    public int              _iMouse = -1;           //关闭帮助的鼠标操作
    public string           _sMove = "null";         //关闭帮助打断的操作
    public string           _sStrF = null;          //关闭帮助字符串
    public int              _scriptM = -1;          //关闭帮助脚本操作
    public string           _sStrB = null;          //下一个帮助
    public int              _mID;                   //下一个模型ID
    public string           _path = "";             //下一个模型资源路径
    public string           _escType = null;        //退出类型
    public float            _zOffset = 0;           //边框特效z轴偏移
    public int              _helpID;                //特效id
    public string           _scenName = null;       //引导模型所属场景
    public string           _HelpPrefabType = null; //引导箭头
    public int              _HelpArrowType = 1;   //是否进入战斗时终结当前帮助  0表示终结  1表示不终结
#region Map
                            /// <summary>
                            /// Filled only on the instance that calls ReadHelpInfo.
                            /// </summary>
                            public List<HelpInfo> HelpInfoList = new List<HelpInfo>();
#endregion

#region Fun
    public HelpInfo()
    {
    }
    
    public void ReadHelpInfo()
    {

        // Clearing first means a second call reloads the table rather than appending duplicates.
        HelpInfoList.Clear();
        List<string> list = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("HelpInfo");
        try
        {
                    foreach (string line in list)
                    {
                        // Each line is split on the shared separator and needs at least nineteen
                        // columns; fewer raise an index error, which is caught below.
                        string[] values = line.Split(CacheData.separator);
                        HelpInfo HelpInfoItem = new HelpInfo();

                        int index = 0;
                        HelpInfoItem.m_ID = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._pathName = (values[index]); index++;
                        // A flag column counts as true only when it parses to exactly 1; any other
                        // number gives false.
                        HelpInfoItem.m_Stop = System.Convert.ToInt32(values[index]) == 1 ? true : false; index++;
                        HelpInfoItem.m_Once = System.Convert.ToInt32(values[index]) == 1 ? true : false; index++;
                        HelpInfoItem._fDelTime = System.Convert.ToSingle(values[index]); index++;
                        HelpInfoItem._iKey = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._iMouse = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._sMove = (values[index]); index++;
                        HelpInfoItem._sStrF = (values[index]); index++;
                        HelpInfoItem._scriptM = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._sStrB = (values[index]); index++;
                        HelpInfoItem._mID = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._path = values[index]; index++;
                        HelpInfoItem._escType = (values[index]); index++;
                        HelpInfoItem._zOffset = System.Convert.ToSingle(values[index]); index++;
                        HelpInfoItem._helpID = System.Convert.ToInt32(values[index]); index++;
                        HelpInfoItem._scenName = (values[index]); index++;
                        HelpInfoItem._HelpPrefabType = (values[index]); index++;
                        // The last column is read without advancing index, since no field follows
                        // it.
                        HelpInfoItem._HelpArrowType = System.Convert.ToInt32(values[index]);
                        HelpInfoList.Add(HelpInfoItem);
                       


                    }
        }
        catch (System.Exception e)
        {
            // A bad row ends the whole load here. Rows added before it stay in the list, and later
            // rows are not read.
            UnityEngine.Debug.LogError(DU.Err(e.Message));
        }
        
    }

    /// <summary>
    /// Returns the first hint whose id matches, or null if none does; with repeated ids, later rows
    /// are never found.
    /// </summary>
    public HelpInfo GetHelpByType(int nType)
    {
        for ( int ii = 0; ii < HelpInfoList.Count; ++ii )
        {
            if ( HelpInfoList[ ii ].m_ID == nType )
            {
                return HelpInfoList[ ii ];
            }
        }
        return null;
    }
    #endregion

}
