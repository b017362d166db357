/*
 * 初始化些常量信息
 */
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using ArrayList = System.Collections.ArrayList;

/// <summary>
/// Static, non-readonly settings shared by the game, so any code can change them at runtime. DEBUG
/// comes from Application.isEditor and is true only inside the Unity editor.
/// </summary>
public class Config
{
    /********************** Read/Write/Create On Initialize **********************/
	//应用程序名称
	public static string APPLICATION_NAME = "Immortal";
    //应用程序版本
    public static string VERSION = "1.0.0";
    //调试模式，可以使用DEBUG相关的函数，用来进行调试使用的输出
    public static bool DEBUG = UnityEngine.Application.isEditor;
    //语言加载
    public static string LANGUAGE = "US_EN";

    /********************** Never Change !! **********************/
    //配置目录
    public static string CONFIG_PATH = "Resources/conf";
    //资源目录
    public static string RESOURCES_PATH = "Resources/";
    //剧情对话的ID
    public static int   MOVIE_ID_INDEX = 100000;

    /// <summary>
    /// An instance field holding the class name as text.
    /// </summary>
    public string ClassName = "Config";
}
