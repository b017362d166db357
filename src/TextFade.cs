/*
 * Clones the object tagged "Text" at a point 0.6 above and 5 further along z than this object, and
 * sets the clone's text. It then fades the clone's colour over 0.5 seconds after a 1-second delay.
 * When the fade ends, DoneFading destroys the clone.
 */
using UnityEngine;

public class TextFade : MonoBehaviour {
	void Start () {
		GameObject DmageFont = null;
		DmageFont = GameObject.FindWithTag("Text");
		if(DmageFont)
		{
			DmageFont.GetComponent<SpriteText>().text = "Hello World";
			float heightOffset =0.6f;
			Vector3 position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y,gameObject.transform.position.z+5);
			position.y+=heightOffset;
			GameObject go = Instantiate(DmageFont, position, Quaternion.identity) as GameObject;
			SpriteText text = go.GetComponent<SpriteText>();
			text.Text = "Hello World";
			if(text)
			{
				Color ColorTemp= new Color(1,0,0,0);
    			FadeText fadeAnim = FadeText.Do(text,EZAnimation.ANIM_MODE.To,ColorTemp,EZAnimation.linear,0.5f,1f,null,DoneFading);
   				// The clone is stored in Data because DoneFading receives only the animation and
   				// needs it to find the object to destroy.
   				fadeAnim.Data = go;
			}
			else
			{
				Debug.Log("Faild!");
			}
		}
		else
		{
			Debug.Log("Faild to get damagetext!");
		}		
	}
	void DoneFading(EZAnimation anim)
	{
		GameObject go = anim.Data as GameObject;
		if(go)
		{
			Destroy(go);
 		}
		else
        {
			Debug.Log("Failed to destroy SpriteText gameObject!");
		}
	}

}
