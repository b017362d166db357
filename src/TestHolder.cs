/*
 * In the editor, pressing Q sets the target's animation named lagan to frame fram, for checking
 * frame placement by hand.
 */
using UnityEngine;

public class TestHolder : MonoBehaviour 
{
    StageBevAnim m_Bev = null;

    public Animation m_Target = null;
    public float speed = 1.0f;
    public int fram = 30;

	void Start () 
    {
      
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Application.isEditor && Input.GetKeyDown (KeyCode.Q))
        {
            StageBevAnim.SetFrame (m_Target, "lagan", fram);
        }
	}
}
