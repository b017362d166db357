/*
 * Test component whose Update acts only on frames where F goes down.
 */
using UnityEngine;

public class StageTest : MonoBehaviour 
{
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.F))
		{
			Role a = null;
			a._roleType = ROLE_TYPE.RT_PLAYER;
		}
	}
}
