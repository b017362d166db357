/*
 * Loads the GUI/Mbar texture and keeps its pixels. On each SetProgress it rebuilds a display
 * texture that shows only the bottom share of rows, and OnGUI draws that texture every frame.
 * Awake has to run before SetProgress or OnGUI, since it creates both textures and the pixel
 * buffers they reuse.
 */
using UnityEngine;

public class Mbar : MonoBehaviour {
	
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
		srcTex = (Texture2D)ResourceLoader.Load("GUI/Mbar", typeof(Texture2D));
		
		texWidth = srcTex.width;
		texHeight = srcTex.height;

		// Placed 15 pixels right of screen centre and 122 above the bottom edge, with a size 10 by
		// 19 smaller than the texture; this is fixed once at Awake.
		texRect = new Rect(Screen.width / 2 + 15, Screen.height - 122, texWidth - 10, texHeight - 19);
		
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
	
	/// <summary>
	/// 设置显示百分比
	/// </summary>
	public void SetProgress(float progress, float total)
	{
		// Out-of-range values are dropped. Example: texHeight 80 with progress 40 of 100 gives
		// showHeight 32 and startPosY 48, so the top 48 rows turn transparent.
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
	/// 过滤透明像素
	/// </summary>
	public void GetNewTextureBySetA(Texture2D srcTex, Texture2D aimTex, Color32[] srcCol, Color32[] aimCol, int sx, int sy, int width, int height)
	{
		//在生成的贴图上依次添加颜色，sx,sy为贴图的左下角坐标
		sy = aimTex.height - (sy + height);
		// Here sy becomes 0 because startPosY plus showHeight always equals the texture height,
		// and rows are counted from the bottom, so the bar drains downward from its top edge.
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
