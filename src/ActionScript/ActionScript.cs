/*
 * Enumerates the node kinds, value kinds, comparison relations and role categories used to
 * describe scripted events in the ActionScript namespace. None of these enums sets explicit
 * values, so each member's number is its declaration position counted from zero.
 */
using UnityEngine;
using System.Timers;

namespace ActionScript
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NODE_TYPE
    {
        TRIGGER,              // 触发的条件节点
        HANDLE,               // 操作节点
        ACTION,               // 处理动作的行为树节点
        CONDITION,            // 条件节点的节点
        CONDITION_AND,        // 与条件
        CONDITION_OR,         // 或条件
        CONDITION_COLLECT,    // 收集判断的节点
        ACTION_COLLECT,       // 收集动作的节点
        CONDITION_NOT         // 非
    }

    /// <summary>
    /// 值类型
    /// </summary>
    public enum VALUE_TYPE
    {
        INT,
        FLOAT,
        STRING,
        ROLE,               // 角色，没有就是自己    
        EFFECT,             // 特效
        ROLE_SHOW,          // 显示或者隐藏
        POINT_3D,               // 点
        POINT_2D,
        ATT,               // 属性
        COMPARE,           //判断类型
        ITEM,              // 物体类型
        MESSSAGE_POS,      //消息显示位置
        BOOL               // 布尔
    }

    // 比较的判断
    public enum COMPARE_TYPE
    {
        /// <summary>
        /// EQUAL is 0 and NOTEQU is 5; inserting a member anywhere but the end renumbers every
        /// member after it.
        /// </summary>
        EQUAL,
        BIGGER,
        BIGEQU,
        SMALL,
        SMAEQU,
        NOTEQU,
    }

    // 角色类型
    public enum ROLETYPE
    {
        MAINPLAYER ,
        MONSTER,
        NPC
    }
   // 开始表示所有的角色列表
    public enum ROLE
    {
        HANLI,
    }
}
