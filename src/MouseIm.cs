/*
 * Draws a cursor image at the mouse on every GUI pass, using the pressed image while any of the
 * three mouse buttons is held.
 */
using UnityEngine;

public class MouseIm : MonoBehaviour {
	
	//加鼠标图片
	private       Texture2D MouseImage;//平常效果
	private Texture2D MouseImageDown;//按下效果
	
	void Start () {
		MouseImage = (Texture2D)ResourceLoader.Load("EZGUI/Main/MouseNormal", typeof(Texture2D));
		MouseImageDown = (Texture2D)ResourceLoader.Load("EZGUI/Main/MouseDown", typeof(Texture2D));
	}
	
	void OnGUI () {
		// GUI space has its origin at the top left, so y is flipped: on a 720-high screen, mouse y
		// 700 draws at 20.
		if(Input.GetMouseButton(0)||Input.GetMouseButton(1)||Input.GetMouseButton(2))
			GUI.DrawTexture(new Rect(Input.mousePosition.x,Screen.height-Input.mousePosition.y,MouseImageDown.width,MouseImageDown.height),MouseImageDown);
		else
			GUI.DrawTexture(new Rect(Input.mousePosition.x,Screen.height-Input.mousePosition.y,MouseImage.width,MouseImage.height),MouseImage);
	}
}
