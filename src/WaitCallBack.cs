/*
 * Creat spawns a GameObject whose component calls the callback every frame until it returns true,
 * then destroys that object.
 */
using UnityEngine;

public class WaitCallBack : MonoBehaviour {
	public delegate bool Callback_b();
	
	public  Callback_b m_delCallBack = null;
	void Start () {
	
	}
	
	void Update () {
		
		if( m_delCallBack != null )
		{
			if( m_delCallBack() )
			{
				Destroy(gameObject);
			}
		}
	}
	
	public static void Creat( Callback_b callback )
	{
		GameObject go = new GameObject("WaitCallBack_Go",typeof(WaitCallBack));
		go.GetComponent<WaitCallBack>().m_delCallBack = callback;
	}
}
