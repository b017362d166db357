/*
 * Relays mouse events on a mob's collider through Messenger, tagged with MonsterID. Button index 1
 * over the mob broadcasts LButtonDown, and a mouse-down broadcasts RButtonDown.
 */
using UnityEngine;

public class MobMousePro : MonoBehaviour {
	private int _monsterID;
	public string className = "MobMousePro";
	public int MonsterID
	{
		set{ _monsterID = value; }
		get{ return _monsterID; }
	}
    public void OnMouseEnter()
    {
        Messenger<int>.Broadcast("MouseFocus", _monsterID);
    }
    public void OnMouseExit()
    {
        Messenger<int>.Broadcast("UnMouseFocus", _monsterID);
    }
    public void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(1))
        {
            Messenger<int>.Broadcast("LButtonDown", _monsterID);
        }
    }
    public void OnMouseDown()
    {
        Messenger<int>.Broadcast("RButtonDown", _monsterID);
    }
}
