/*
 * Read-only event args naming a GameObject to be destroyed, along with a float LifeTime; the
 * constructor sets both once.
 */
using System;
using UnityEngine;

public class GameObjectDestroyArgs : EventArgs
{
    // 构造函数
    public GameObjectDestroyArgs(GameObject go, float life)
    {
        DestroyedGameObject = go;
        LifeTime = life;
    }

    // 被销毁的物体
    public GameObject DestroyedGameObject
    {
        get;
        private set;
    }

    public float LifeTime
    {
        get;
        private set;
    }
}
