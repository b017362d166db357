/*
 * Holds a GUI command, parent key, child key and child flag, and on a pointer callback forwards
 * the pointer info to the EZGUIManager singleton, using the child post when the flag is set.
 */
using UnityEngine;

public class EventEZMsg
{
    public GUI_TYPE _strGuiCmd;        // 事件触发的GUI状态
	public string _strParentKey;
	public string _strChildKey;
	public bool _bIsChild;

    public EventEZMsg( GUI_TYPE cmd, string parentkey, string childkey, bool bIsChild )
	{
		AddCallBack( cmd, parentkey, childkey, bIsChild );
	}
	
	public void AddCallBack(GUI_TYPE cmd, string parentkey, string childkey, bool bIsChild)
	{
		_strGuiCmd = cmd;
		_strParentKey = parentkey;
		_strChildKey = childkey;
		_bIsChild = bIsChild;
	}

	public void OnCallBackMethod( ref POINTER_INFO pt )
	{
		if ( _bIsChild )
		{
			Singleton<EZGUIManager>.GetInstance().PostGUIChildEZMsg( _strGuiCmd, _strParentKey, _strChildKey,pt );
		}
		else
		{
			Singleton<EZGUIManager>.GetInstance().PostGUIEZMsg( _strGuiCmd,_strParentKey,pt);
		}
	}
}
