/*
 * Fires its event list when the player presses F inside this trigger. Entering and leaving set
 * m_bCanKey, and Update calls Excute on the key press. Excute sends each event id to
 * EventActionManager. While the key is available, OnGUI activates GUIControl.OpeText as a prompt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触发器:按键触发 
/// </summary>
public class SGMonoTriggerKey : SGMonoTrigger
{
    private bool m_bCanKey;

    private Texture m_cTexture;

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        foreach (int eventId in m_lstActions)
        {
            // Each event gets a fresh EventActionFactor with no role, unlike
            // SGMonoTriggerCollision, which passes the entering role.
            Singleton<EventActionManager>.GetInstance().ExcuteEvent(eventId, new EventActionFactor());
        }
        

        return true;
    }


    public override bool Excute(StageGateTriggerArgs args)
    {
        return base.Excute(args);
    }


    public override void Setting(List<string> args)
    {
        base.Setting(args);

        int beginIndex = 3;
        // The list is cleared first, so applying Setting again replaces the events; every argument
        // from index 3 on is an event id.
        m_lstActions.Clear();
        while (beginIndex < args.Count)
        {
            int eventId = int.Parse(args[beginIndex++]);
            m_lstActions.Add(eventId);
        }
    }

    void OnTriggerEnter(Collider other)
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
                m_bCanKey = true;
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
                m_bCanKey = false;
            }
        }
    }

    protected override void Start()
    {
        Reset();
        m_cTexture = (ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture);
    }

    void Update()
    {
        // GetKeyDown is true only on the frame the key is pressed, so the events run once per
        // press.
        if (m_bCanKey && Input.GetKeyDown(KeyCode.F))
        {
			Excute();
        }
    }

    void OnGUI()
    {
        // The prompt shows only while the player is inside, this gate is enabled and
        // OperableItemBase._bFCall is false.
        if (m_bCanKey && GetEnable() && !OperableItemBase._bFCall)
        {
            GUIControl.OpeText.SetActive(true);
            GUIControl.OpeText.transform.position = new Vector3(0,128.8f,30);
        }
    }
}
