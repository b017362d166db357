/*
 * Draws a vertical bar from the GUI/Hbar texture that empties from the top. SetProgress works out
 * how many rows to show, and GetNewTextureBySetA rebuilds a same-size texture with those bottom
 * rows copied from the source and the rest transparent. Awake must run first, because it loads the
 * source pixels and creates the display texture that OnGUI draws every frame.
 */
using UnityEngine;

public class Hbar : MonoBehaviour {

	private Texture2D srcTex;
	private Texture2D showTex;
	private Rect texRect;

	private Color32[] srcColor;
	private Color32[] showColor;
	private Color32 initColor;

	//tex显示的初始坐标
	private int startPosX;
	private int startPosY;

	//tex显示的长度宽度
	private int showWidth;
	private int showHeight;

	//存储tex的长度，方便截取tex
	private int texWidth;
	private int texHeight;

	// Use this for initialization
	void Awake () 
	{
		srcTex = (Texture2D)ResourceLoader.Load("GUI/Hbar", typeof(Texture2D));

		texWidth = srcTex.width;
		texHeight = srcTex.height;
		//因为最下端是固定的，需要减去多余部分
		texRect = new Rect(Screen.width / 2 - 40, Screen.height - 122, texWidth - 10, texHeight - 19);

		srcColor = new Color32[texWidth * texHeight];
		showColor = new Color32[texWidth * texHeight];
		initColor = new Color32(0,0,0,0);

		showTex = new Texture2D(texWidth, texHeight, TextureFormat.ARGB32, false);

		srcColor = srcTex.GetPixels32(0);

		startPosX = 0;
		startPosY = 0;

		showWidth = texWidth;
		showHeight = texHeight;

		this.GetNewTextureBySetA (srcTex, showTex, srcColor, showColor, startPosX,startPosY,showWidth, showHeight);
	}

	void OnGUI()
	{
		GUI.DrawTexture (texRect,showTex);
	}
	
	//设置血条改变
	public void SetProgress(float progress, float total)
	{
		// Values below 0 or above total are ignored, and the bar keeps its last image. Example:
		// texHeight 100 with progress 30 of 120 gives showHeight 25 and startPosY 75.
		if (progress < 0 || progress > total)
		{
			return;
		}

		//设置显示高度改变，
		showHeight = (int)((progress / total) * texHeight);
		//设置显示纹理起始坐标
		startPosY = texHeight - showHeight;

		//重新生成显示纹理
		this.GetNewTextureBySetA (srcTex, showTex, srcColor, showColor, startPosX,startPosY,showWidth, showHeight);
	}

	/// <summary>
	/// 这里过滤透明部分
	/// </summary>
	public void GetNewTextureBySetA(Texture2D srcTex, Texture2D aimTex, Color32[] srcCol, Color32[] aimCol, int sx, int sy, int width, int height)
	{
		//在生成的贴图上依次添加颜色，sx,sy为贴图的左下角坐标
		sy = aimTex.height - (sy + height);
		// When called from SetProgress, sy comes out as 0 because startPosY plus showHeight equals
		// the texture height. Unity pixel arrays start at the bottom row, so rows below height
		// copy the source and rows above stay transparent.
		for (int i = 0; i < aimTex.height; i++)
		{
			for (int j = 0; j < aimTex.width; j++)
			{
				if(sy+i >= srcTex.height || sx + j >=srcTex.width)
				{
					aimCol[i * aimTex.width + j]=initColor;
				}
				else if(i >= sy && i < sy+height && j >= sx && j < sx+width)
				{
					aimCol[i * aimTex.width + j] = srcCol[(i + sy) * srcTex.width + sx + j];
				}
				else
				{
					aimCol[i * aimTex.width + j]=initColor;
				}
			}
		}

		aimTex.SetPixels32(aimCol);
		aimTex.Apply();
	}
}
