/*
 * Two lazy singletons: a plain one built through Activator.CreateInstance, which needs a public
 * parameterless constructor, and a MonoBehaviour one added to a new GameObject. Each closed
 * generic type keeps its own static instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 单例模式 
/// </summary>
public class Singleton<T>
{

    //对于单例类型的类必须有个静态变量m_cInstance储存创建好的实例对象
    protected static T m_cInstance;


    //必须提供一个GetInstance()方法来实现类的实例化
    public static T GetInstance()
    {
        if (m_cInstance == null)//如果静态变量为空
        {
            m_cInstance = Activator.CreateInstance<T>();

        }
        return m_cInstance;//否则将初始化好的静态变量返回
    }

    //移除Instance
    public static void RemoveInstance()
    {
        // Resetting to default makes the next GetInstance build a fresh object.
        m_cInstance = default(T);
    }
}
/// <summary>
/// 继承Mono
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : Component
{
    protected static T instance;
    public static T GetInstance()
    {
        if (null == instance)
        {
            GameObject go = new GameObject("Manager");
            instance = go.AddComponent<T>();
            go.name = instance.ToString();
        }
        return instance;
    }
}
