/*
 * A trigger zone that adds buff BuffID to a player role when it enters and removes the same buff
 * when it leaves; other objects and non-player roles are ignored.
 */
using UnityEngine;
using NS_RoleBaseFun;
/// <summary>
/// 区域BUFF
/// </summary>
[RequireComponent(typeof(Collider)),AddComponentMenu("区域BUFF")]
public class AreaTriggerBuff : MonoBehaviour
{
	public int BuffID = 0;

    void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor; it adds a
        // BoxCollider if none exists, makes the collider a trigger so enter and exit events fire,
        // and turns off gravity on any rigidbody.
        if(collider==null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        if(rigidbody != null)
        {
            rigidbody.useGravity = false;
        }
    }

	void OnTriggerEnter(Collider other)
	{
        Role Other = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if(Other != null && Other._roleType == ROLE_TYPE.RT_PLAYER)
        {
            ModBuffProperty Mbp = (ModBuffProperty)Other.GetModule(MODULE_TYPE.MT_BUFF);
            Mbp.AddBuff(BuffID);
        }
	}

    void OnTriggerExit(Collider other)
    {
        Role Other = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (Other != null && Other._roleType == ROLE_TYPE.RT_PLAYER)
        {
            ModBuffProperty Mbp = (ModBuffProperty)Other.GetModule(MODULE_TYPE.MT_BUFF);
            Mbp.DelBuff(BuffID);
        }
    }
}
