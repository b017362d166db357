/*
 * Queues achievement messages and shows them one at a time. Update builds a panel from the loaded
 * prefab only while no panel exists. That panel's MsgLifeController destroys it when its lifetime
 * runs out, which lets the next queued message through. With the queue empty, the component
 * disables itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchTipPlane : GUIBase
{
	const string UI_PATH = "EZGUI/AchievementMessage/AchMsgPlane";
	const string textPath = "Text";

	GameObject uiPrefab;
	GameObject uiGameObj;

	float currentTime;
	Queue<KeyValuePair<float, string>> message = new Queue<KeyValuePair<float, string>>();
	void Awake()
	{
		RegisterGUI();
	}
	public override bool Init()
	{
		uiPrefab = ResourceLoader.Load(UI_PATH, typeof(GameObject)) as GameObject;
		if(uiPrefab == null)
			return false;
		return true;
	}
	public void AddMessage(string content,float time)
	{
		// Turning the component back on restarts the Update polling that AddMessage relies on,
		// since Update switched it off when the queue ran dry.
		enabled = true;
		message.Enqueue(new KeyValuePair<float, string>(time,content));
	}

	void CreatMessage()
	{
		if(message.Count > 0)
		{
			KeyValuePair<float,string> msg = message.Dequeue();
			CreatMessage (msg.Value,msg.Key);
		}
	}

	void CreatMessage(string content, float time)
	{
		uiGameObj = Instantiate(uiPrefab) as GameObject;
		SetParent(uiGameObj);
		uiGameObj.transform.position = Position(GUI_LAYER.UILAYER_MAIN,GUI_POS.UIPOS_MIDDLE,0f,0f) + new Vector3(0,-5,0);
		SpriteText text = uiGameObj.transform.Find(textPath).GetComponent<SpriteText>();
		text.Text = content;

		MsgLifeController controller = uiGameObj.GetComponent<MsgLifeController>();
		controller.SetLifeTime(time);
		currentTime = time + 1;
	}
	void Update()
	{
		if(uiGameObj == null)
		{
			if(message.Count > 0)
			{
				CreatMessage();
			}
			else
			{
				enabled = false;
			}
		}
	}
}
