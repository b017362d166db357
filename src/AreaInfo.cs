/*
 * Marker component for tagged level areas, holding an id, prefab name and display name for each
 * area.
 */
using UnityEngine;

/// <summary>
/// 描述点所绑定预置体信息，并不渲染
/// 通过标签寻址
/// </summary>
public class AreaInfo : MonoBehaviour
{
    public int ID;                      //对区域的描叙ID，scrptMod为1表示唯一ID.
    public string PrefabName;           //预置体名
    public string Name;                 //描叙区域的名称
    public int scriptDataID;            //效验数据，EntityID
    public string className = "绑定与区域预置体";	//识别属性
    public string classDesc = "标签请一定使用GameArea";//识别描叙
    public string tagName = "GameArea";	//识别标签
    public int scriptModID = 2;         //识别方式
    /// <summary>
    /// Awake overwrites ID, scriptModID and scriptDataID, so values set in the Inspector for these
    /// three are replaced when the component wakes.
    /// </summary>
    void Awake()                        //初始化数据
    {
        ID = 100000;
        scriptModID = 2;
        scriptDataID = 0;
    }
}
