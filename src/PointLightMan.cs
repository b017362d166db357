/*
 * Keeps scene point lights switched off except those within EnableDistance of the player. Init
 * collects every child of the light parent except the directional light and turns each one off.
 * Process then switches each light on or off by its distance from the player, running at most once
 * per second of game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointLightMan
{
	Player player;

	public float EnableDistance = 30f;

	List<Transform> lightList = new List<Transform>();

	public PointLightMan(){

	}

	float firstTime;

	public void Init(){
		player = SceneManager.RoleMan.GetPlayer ();

		lightList.Clear ();

		GameObject lightParent = GameObject.Find ("GO_Point light");

		if (lightParent == null) {
			// The fallback parent name is built from the scene name with its first character
			// dropped.
			lightParent = GameObject.Find ("GO_M" + SceneManager.scenenInfo.name.Substring(1) + "_Point light");
		}
		if (lightParent != null) {
			foreach (Transform child in lightParent.transform)
			{
				if (child.name!= "Directional light")
				{
					child.gameObject.active = false;

					lightList.Add(child);
				}
			}
		}
		Logger.Log ("light count:" + lightList.Count);
	}



	public void Process(){
		if (GameTime.time - firstTime < 1f) {
			return ;
		}

		if (player == null) {
			player = SceneManager.RoleMan.GetPlayer ();
		} else {
			for (int i =0; i<lightList.Count; i++)
			{
			
				Transform t = lightList[i];
				
				float dist = 	Vector3.Distance(player.GetPos(),t.position);

				if(dist <= EnableDistance && !t.gameObject.active ){
					t.gameObject.active=true;
				}

				if(dist > EnableDistance && t.gameObject.active ){
					t.gameObject.active=false;
				}
			}
		}

		firstTime = GameTime.time;
	}

}
