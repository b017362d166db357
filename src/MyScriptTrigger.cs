using UnityEngine;

/// <summary>
/// Runs the configured script entry when a Player-tagged collider enters, unless a movie is
/// playing; both values at -1 disable it.
/// </summary>
public class MyScriptTrigger : MonoBehaviour {

	public int ScriptMoudle = -1;
	public int ScriptData = -1;
	
	public void OnTriggerEnter(Collider other) {
		if(ScriptMoudle == -1 && ScriptData == -1 )
			return;
		
		
		if (other.tag == "Player" && !MovieManager.MovieMag.IsPlaying())
		{
			GameData.Instance.ScrMan.Exec(ScriptMoudle, ScriptData);
		}
		
		
   	} 
	
	public void OnTriggerExit(Collider other)
	{

		
	}
}
