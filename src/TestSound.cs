/*
 * Editor-only test hotkeys. F, when a player exists, sets the player's ambit level, adds rage and
 * figure energy, and learns and resets skillID. G calls GM functions to create MonsterID and to
 * add skillID.
 */
using UnityEngine;

public class TestSound : MonoBehaviour 
{
	public int skillID;
	public int MonsterID;
	public int music1 = 4102;
	public int music2 = 4202;
	public int m = 330;

	void Update () 
	{
		if(Application.isEditor == true)
		{
			if(Input.GetKeyDown(KeyCode.F) && Player.Instance != null)
			{
				Player.Instance.SystemAmbit.SetPlayerLevel(AMBITLEVEL.ZHUJI_MIDDLE);
				Player.Instance.SystemAmbit.AddRageSoule(100000);

				Player.Instance.SystemFigure.LearnSkill(skillID);
				Player.Instance.SystemFigure.ResetSkill(skillID);

				Player.Instance.SystemFigure.AddFigureEnergy(10000);
			}

			if(Input.GetKeyDown(KeyCode.G))
			{
				GMFunctions.CreatMonster(new string[]{MonsterID.ToString(),"10"});
				GMFunctions.AddSkill(new string[]{"0",skillID.ToString()});
			}
		}
	}
}
