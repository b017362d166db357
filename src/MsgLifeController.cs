/*
 * Slides the message panel in on Start and counts its lifetime down with GameTime. When the
 * lifetime runs out, it dismisses the panel and destroys the object one second later; state 1
 * keeps this from repeating.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class MsgLifeController : MonoBehaviour
{
	UIPanel panel;

	public float lifeTime;

	int state = 0; // 0 initialize, do not destroy    1 already destroyed

	void Start () 
	{
		panel = GetComponent<UIPanel>();	
		panel.BringIn();
	}

	public void SetLifeTime(float time)
	{
		lifeTime = time;
	}

	// Update is called once per frame
	void Update () 
	{
		if(state == 0)
		{
			lifeTime -= GameTime.deltaTime;
			if(lifeTime <= 0)
			{
				panel.Dismiss();
				Destroy(gameObject,1);
				state = 1;
			}
		}
		else if(state == 1)
		{
			
		}
	}
}
