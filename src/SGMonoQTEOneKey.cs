/*
 * Offers a one-key QTE while the player stands in this trigger. Entering shows the key button and
 * turns on Update. Each press of key then alternately starts the QTE through QTEManager for that
 * role and quits it, toggling the button. Leaving clears the role, hides the button and turns
 * Update off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SGMonoQTEOneKey : StageGateMonoBase
{
    public string key;
    public int m_iQteID;
    bool bactive=false;
    private Texture m_cTexture = null;
    Role activeRole = null;
    bool isAct = false;
    public override void Reset()
    {
        base.Reset();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        int beginIndex = 3;

        // After the three shared arguments, the key name is at index 3 and the QTE id at index 4.
        key = args[beginIndex++];
        m_iQteID = System.Convert.ToInt32(args[beginIndex++]);

    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        Singleton<QTEManager>.GetInstance().StartQTE(activeRole,gameObject,m_iQteID);
        isAct = true;
        return true;
    }


    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        return true;
    }

    protected override void Start()
    {
        // Update stays off until the player enters, so key presses are ignored outside the
        // trigger.
        this.enabled = false;

        Reset();
        m_cTexture = (ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture);
    }

    void Update()
    {
        if (bactive)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            if (InputManager.GetKeyDown(key))
            {
                // isAct tells the second press apart from the first; only the start goes through
                // Excute, so only starts count toward the execution limit.
                if(!isAct)
                {
                    Excute();
                    QuickEventButton.Instance.HideOnceKey();
                }
                else
                {
                    Singleton<QTEManager>.GetInstance().QuitQte(m_iQteID);
                    QuickEventButton.Instance.ShowOnceKey();
                    isAct = false;
                }
            }
        }
    }


    void OnGUI()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // The gate is re-enabled on every entry, yet GetEnable still refuses once the execution
        // limit is used up.
        SetEnable(true);

        if(!GetEnable())
        {
            return;
        }

        Role curRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (null != curRole)
        {
            if (curRole is Player)
            {
                this.enabled = true;
                activeRole = curRole;
                QuickEventButton.Instance.ShowOnceKey();
                bactive = true;
                
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        Role curRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (null != curRole)
        {
            if (curRole is Player)
            {
                activeRole = null;
                bactive = false;
                QuickEventButton.Instance.HideOnceKey();
                this.enabled = false;
            }
        }
    }
}
