/*
 * Links each key to a hierarchy path given through AddLinker and finds the GameObject lazily on
 * first access through the indexer. A found object is cached per key. With a quick node set, paths
 * are searched relative to that node with FindChild; otherwise GameObject.Find searches the whole
 * scene. Clear also resets the quick node, so SetQuickNode must come after construction or Clear
 * and before lookups that need it. The typed getters all go through the indexer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// 路径和GameObject的链表
/// </summary>
/// <typeparam name="TKey"></typeparam>
public class ObjectLinker<TKey>
{
    /// <summary>
    /// Holds the registered path for each key; a key with no entry here can never be found.
    /// </summary>
    Dictionary<TKey, string> _KeyAndPaths = new Dictionary<TKey, string>();
    /// <summary>
    /// Caches found objects, so the search runs only until a key is first found.
    /// </summary>
    Dictionary<TKey, GameObject> _ObjectGroups = new Dictionary<TKey, GameObject>();

    GameObject _QuickNode = null;

    /// <summary>
    /// 找不到的时候是否删除
    /// </summary>
    public bool IsNoFindDel = false;

    public ObjectLinker()
    {
        Clear();
    }

    public int Count
    {
        get { return _ObjectGroups.Count; }
    }

    public GameObject this[TKey name]
    {
        get
        {
            GameObject go = null;
            // An unregistered key is warned about and returns null without any search.
            if (!_KeyAndPaths.ContainsKey(name))
            {
                Debug.LogWarning(this.GetType().Name + " try get " + name + " ,but no path !");
                return go;
            }
            if (_ObjectGroups.ContainsKey(name))
            {
                go = _ObjectGroups[name];
                // A destroyed cached object compares equal to null under Unity's == operator. With
                // IsNoFindDel set, its cache entry is dropped so the next access searches again;
                // otherwise the dead entry stays and is returned on every access.
                if (IsNoFindDel && go == null)
                {
                    _ObjectGroups.Remove(name);
                }
            }
            else
            {
                if (_QuickNode == null)
                {
                    go = GameObject.Find(_KeyAndPaths[name]);             
                }
                else
                {
                    //在节点中找
                    Transform t_transform = _QuickNode.transform.FindChild(_KeyAndPaths[name]);

                    go = t_transform != null ? t_transform.gameObject : null;                    
                }

                // Only successful lookups are cached, so a path that is not found is searched
                // again on every access.
                if (go != null)
                    _ObjectGroups.Add(name, go);
            }
            if (go == null)
            {
                Debug.LogWarning(this.GetType().Name + " get GameObject:" + name + " failed!");
            }
            return go;
        }
    }

    /// <summary>
    /// 设定一个查找的节点
    /// </summary>
    /// <param name="findnode">因为所有的节点要么是UIRoot子级或者孙级，所以可以设置为UIRoot子级或者孙级当查找的起始节点</param>
    public void SetQuickNode(GameObject findnode)
    {
        this._QuickNode = findnode;
    }

    public bool AddLinker(TKey key, string path)
    {
        // A duplicate key returns false and keeps the first path.
        if (_KeyAndPaths.ContainsKey(key))
        {
            return false;
        }
        _KeyAndPaths.Add(key, path);
        return true;
    }

    /// <summary>
    /// 测试路径有没有问题
    /// </summary>
    public void CheckPath()
    {
        // Counts how many paths can be found under the current quick-node rule and warns about
        // each one that fails; nothing is added to the cache.
        int cnt = 0;
        foreach (var item in _KeyAndPaths)
        {
            GameObject _gameObject = null;
            if (_QuickNode == null)
            {
                _gameObject = GameObject.Find(item.Value);
            }
            else
            {
                //在节点中找
                Transform t_transform = _QuickNode.transform.FindChild(item.Value);

                _gameObject = t_transform != null ? t_transform.gameObject : null;
            }


            if (_gameObject == null)
            {
                Debug.LogWarning(this.GetType().Name + "is error ==> keyname:" + item.Key + "  path:" + item.Value);
            }
            else
                cnt ++;
        }
        Debug.Log(this.GetType().Name + "is end , check count :" + cnt + " total count :" + _KeyAndPaths.Count);

    }

    public void Clear()
    {
        _QuickNode = null;
        _KeyAndPaths.Clear();
        _ObjectGroups.Clear();
    }

    /// <summary>
    /// 获取脚本
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    public T GetComponent<T>(TKey name) where T : Component
    {
        T t = default(T);
        if (!_KeyAndPaths.ContainsKey(name))
        {

            Debug.LogWarning(this.GetType().Name + " try get " + name + " ,but no path !");
            return t;
        }
        // The indexer runs several times here; after the first success, the later calls read the
        // cache.
        if (this[name] == null)
        {
            return t;
        }
        // The component is found by its simple type name string, not by its Type.
        t = this[name].GetComponent(typeof(T).Name) as T;
        if (t == null)
        {
            Debug.LogWarning(this.GetType().Name +" get "+ typeof(T).Name + ":" + name + " failed! At path = " + (this[name].transform.parent != null ? this[name].transform.parent.name : "") +"/" + this[name].name);
        }
        return t;
    }




    /// <summary>
    /// 获取按钮脚本
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public UIButton GetButton(TKey name)
    {
        return this.GetComponent<UIButton>(name);
    }

    /// <summary>
    /// 获取toggle脚本
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public UIStateToggleBtn GetToggleButton(TKey name)
    {
        return this.GetComponent<UIStateToggleBtn>(name);
    }



    //文本
    /// <summary>
    /// 获取文本脚本
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public SpriteText GetUIText(TKey name)
    {
        return this.GetComponent<SpriteText>(name);
    }
}
