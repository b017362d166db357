/*
 * Tracks open modal message boxes by id, each with its callback and a GameObject under a shared
 * MsgCenter root. Opening a box shows the cursor and stops game time. OnMessage passes the
 * player's answer to the callback and removes the box if the callback returns 1. It then restores
 * the cursor, game time and hotkeys unless the pause panel is showing.
 */
using UnityEngine;
using System.Collections.Generic;


public class MsgBoxs : Singleton<MsgBoxs> 
{

	public delegate int MsgBoxCallFunction(int id, int reslut, GameObject taget);
	GameObject _msgCenter = null;
	
	public bool   m_ShenShi = false;
	Vector3	vPos = new Vector3(0,122.8469f,6.378175f);
		
	Dictionary< int, KeyValuePair<MsgBoxCallFunction, GameObject> > _msgList = new Dictionary<int, KeyValuePair<MsgBoxCallFunction, GameObject>>();
	
	public GameObject MsgCenter
	{
		get
		{
            // MsgCenter is created on first use at vPos on layer 10, and the setter lets callers
            // replace it.
            if ( _msgCenter == null )
            {
                _msgCenter = new GameObject( "MsgCenter" );
                _msgCenter.transform.position = vPos;
				_msgCenter.layer = 10;
            }
            return _msgCenter;
		}
		set
		{
			_msgCenter = value;
		}
	}

	
	public bool ShenShi
	{
		get { return m_ShenShi; }
		set { m_ShenShi = value; }
	}
	
	
	public int MessageBox(int id, string text, Vector3 pos, MsgBoxCallFunction call)
	{
		return MessageBox(id, text, pos, call, Color.white );
	}
	
	public int MessageBox(int idx, string text, Vector3 pos, MsgBoxCallFunction call, Color col)
	{
		// An idx of -1 asks for a generated id: it starts at the open-box count plus 1000000 and
		// steps past taken ids, e.g. with two boxes open it tries 1000002, then 1000003. An
		// explicit id already in use returns -1 and opens nothing.
		int id = idx == -1 ? _msgList.Count + 1000000 : idx;
		if(idx == -1)
		{
			while(_msgList.ContainsKey(id)) id++;
		}
		if(_msgList.ContainsKey(id))
		{
			return -1;
		}
		
		GameObject msgBoxObj = new GameObject("MsgBoxs_"+id);
		msgBoxObj.transform.parent = MsgCenter.transform;
		UIMsgBoxs msgBox = msgBoxObj.AddComponent<UIMsgBoxs>();
		msgBox.MsgBox(id, text, pos, col );
		_msgList.Add(id, new KeyValuePair<MsgBoxCallFunction,GameObject>(call, msgBoxObj));
		
		//加载最前面优先级左键测试
		MouseManager.ShowCursor(true);
		GameTime.Stop();
		// Key groups stay masked to None until OnMessage sets them back to All.
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
		return id;
	}
	
	//模板测试，msg框的模板
	public int MessageBox<T>(int idx, string text, Vector3 pos, MsgBoxCallFunction call, Color col) where T : UIMsgBoxs
	{
		int id = idx == -1 ? _msgList.Count + 1000000 : idx;
		if(idx == -1)
		{
			while(_msgList.ContainsKey(id)) id++;
		}
		if(_msgList.ContainsKey(id))
		{
			return -1;
		}
		
		GameObject msgBoxObj = new GameObject("MsgBoxs_"+id);
		msgBoxObj.transform.parent = MsgCenter.transform;
		// The component is added by the type's name string.
		T t = msgBoxObj.AddComponent(typeof(T).Name) as T;
		t.MsgBox(id, text, pos, col );
		_msgList.Add(id, new KeyValuePair<MsgBoxCallFunction,GameObject>(call, msgBoxObj));
		
		//加载最前面优先级左键控制
		MouseManager.ShowCursor(true);
		GameTime.Stop();
		return id;
	}
	
	public void OnMessage(int id, int reslut, GameObject taget)
	{
		if(!_msgList.ContainsKey(id))
		{
			return;
		}
		
		// Keys are restored before the callback runs, so a callback that opens another box leaves
		// the keys masked again.
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
		int countBefore = _msgList.Count;
		int res = _msgList[id].Key(id, reslut, taget);
		bool openedNew = _msgList.Count > countBefore;
		// Any other return value leaves the box open and registered.
		if(res == 1)
		{
			RemoveMsgBox(id);
		}
		if(!openedNew)
		{
             PlayerUIManager gui=Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>();
         if(gui!=null&&gui.pausePanelInstant!=null)
		 {
              if(gui.pausePanelInstant.activeSelf==false)
			  {
				   MouseManager.ShowCursor(false);
			  }
		 }
		 else
		 {
			 MouseManager.ShowCursor(false);
		 }
		 
		
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("PlayerUIManager") != null)
        {
			
        	if(Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant == null || Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active == false)
			{
         		GameTime.Start();
         		KeyManager.hotKeyEnabled = true;
			}
        }
		}

        //加载最前面优先级鼠标打开
        PlayerUIManager._bIsUI = false;
	}
	
	public void RemoveMsgBox(int id)
	{
		if(!_msgList.ContainsKey(id))
		{
			return;
		}
		
		GameObject obj = _msgList[id].Value;
		_msgList.Remove(id);
		obj.SetActiveRecursively(false);
		GameObject.Destroy(obj);
	}
}
