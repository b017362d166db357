/*
 * Base for objects a player can interact with. In Start it subscribes to the enter and exit events
 * of every StageGateTriggerEnter on the object or its children. A player entering registers this
 * object with the player's ModMutual module. The same role exiting, or this object being
 * destroyed, calls StopMutual to unregister it and end checking. Subclasses override the enter,
 * exit, checking and IsInMutual hooks.
 */
using UnityEngine;

public class PlayerMutualObject : MonoBehaviour
{

    protected StageGateTriggerEnter[] triggers;
    protected Role triggerRole;
    protected bool isChecking;

    // Use this for initialization
    protected virtual void Start()
    {
        triggers = GetComponentsInChildren<StageGateTriggerEnter>();
        if (triggers != null)
        {
            foreach (StageGateTriggerEnter t in triggers)
            {
                t.OnEnter += RoleEnterCall;
                t.OnExit += RoleExitCall;
            }
        }
    }

    protected virtual void RoleEnterCall(object sender, StageGateTriggerArgs e)
    {
        // Non-player roles are ignored, so triggerRole only ever holds a Player, which the cast in
        // StopMutual relies on.
        if (e.TriggerRole is Player)
        {
            triggerRole = e.TriggerRole;
            (triggerRole as Player).ModMutual.AddMutualObject(this);
        }
    }

    protected virtual void RoleExitCall(object sender, StageGateTriggerArgs e)
    {
        // Another role leaving does not end the interaction of the recorded one.
        if (triggerRole == e.TriggerRole)
        {
            StopMutual();
        }
    }

    protected virtual void OnDestroy()
    {
        StopMutual();
    }

    public virtual void StopMutual()
    {
        if (triggerRole != null)
        {
            (triggerRole as Player).ModMutual.RemoveMutualObject(this);
        }
        if (isChecking)
        {
            StopChecking();
        }
    }

    public virtual void StartChecking()
    {
        isChecking = true;
    }

    public virtual void StopChecking()
    {
        isChecking = false;
    }


    /// <summary>
    /// 设置交互触发器是否激活
    /// </summary>
    /// <param name="active"></param>
    public void SetTriggerActive(bool active)
    {
        // triggers is set in Start; before that this call does nothing.
        if (triggers == null)
        {
            return;
        }

        foreach (StageGateTriggerEnter t in triggers)
        {
            t.gameObject.SetActive(active);
        }
            
    }

    /// <summary>
    /// 交互状态中
    /// </summary>
    /// <returns></returns>
    public virtual bool IsInMutual()
    {
        return false;
    }

    public bool IsInChecking()
    {
        return isChecking;
    }
}
