/*
 * Trigger volume that shows or hides configured objects when colliders with one of CheckTags pass
 * through it. Each entry with bEnterAction set is shown on enter and hidden on exit; entries
 * without it do the reverse. In CT_STAY mode, every stay callback applies the enter state while a
 * monster whose detail type equals MonsterID is alive, and the exit state otherwise.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GoShowTrigger : MonoBehaviour 
{
    public enum CheckType
    {
        CT_INOUT,
        CT_IN,                      //只判断进去
        CT_OUT,                     //只判断出来
        CT_STAY,                    //进去的同时，玩家还保持进去状态
    };

    [Serializable]
    public class TriggerAction
    {
        public GameObject go;
        public bool bEnterAction;
    };

    public int MonsterID;
    public CheckType eType = CheckType.CT_INOUT;

    public List<string> CheckTags = new List<string>();
    public List<TriggerAction> CheckObjects = new List<TriggerAction>();

    private Monster cMonster = null;

    /// <summary>
    /// Caches the first monster matching MonsterID and keeps it even after it dies. Until one is
    /// found, every call scans all monsters again.
    /// </summary>
    private Monster GetMonster()
    {
        if (cMonster == null)
        {
            List<Role> roles = SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER);
            if (roles != null && roles.Count > 0)
            {
                foreach (Role role in roles)
                {
                    if (role.GetDetailType() == MonsterID)
                    {
                        cMonster = role as Monster;
                        break;
                    }
                }
            }
        }
        return cMonster;
    }

    void OnTriggerEnter(Collider other)
    {
        if (eType == CheckType.CT_INOUT || eType == CheckType.CT_IN)
        {
            if (!CheckTags.Contains(other.tag) || CheckObjects.Count < 1)
                return;
            OnAction(true);
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (eType == CheckType.CT_STAY)
        {
            if (!CheckTags.Contains(other.tag) || CheckObjects.Count < 1)
                return;
            // GetMonster runs first, so cMonster is set whenever it is read here.
            OnAction(GetMonster() != null && !cMonster.IsDead());
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (eType == CheckType.CT_INOUT || eType == CheckType.CT_OUT)
        {
            if (!CheckTags.Contains(other.tag) || CheckObjects.Count < 1)
                return;
            OnAction(false);
        }
    }

    void OnAction(bool bIsEnter)
    {
        if (CheckObjects.Count < 1)
            return;
        foreach (TriggerAction info in CheckObjects)
        {
            if (info.go == null)
                continue;
            bool bShow = false;
            if (bIsEnter)
            {
                bShow = info.bEnterAction;
            }
            else
            {
                bShow = !info.bEnterAction;
            }
            // Only objects whose state differs are changed, so repeated stay callbacks do no extra
            // work.
            if (info.go.activeSelf != bShow)
            {
                info.go.SetActive(bShow);
            }
        }
    }

    void Start() 
    {

    }

    void Update() 
    {
	
	}
}
