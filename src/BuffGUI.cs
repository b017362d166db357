/*
 * BuffGUI registers itself and, in Init, parents itself under _buffPanel. It declares five buff
 * and five debuff slots, each with an icon renderer, a cooldown animation and a cooldown text,
 * plus maps from Buff to a slot's index, renderer and animation. Three small data classes share
 * the file: MyRect holds a rectangle with its texture size, ImgSrcData sorts texture entries by
 * height, and ImgData holds an image's id, name, offset, UV, size, order and texture path.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffGUI : GUIBase {

    public GameObject _buffPanel;

///////////////////////////////////////////////////////////////////////////
    private Dictionary<Buff, int> _buffIndexList = new Dictionary<Buff, int>();

    private Dictionary<Buff, MeshRenderer> _buffList = new Dictionary<Buff, MeshRenderer>();

    private Dictionary<Buff, UIStateAnimation> _buffStateList = new Dictionary<Buff, UIStateAnimation>();

    /// <summary>
    /// Each array holds five slots, indexed like its path array, so _buffRendersPath[i] names the
    /// child object for slot i.
    /// </summary>
    MeshRenderer[] _buffRenders = new MeshRenderer[5];

    string[] _buffRendersPath = { "Buff1", "Buff2", "Buff3", "Buff4", "Buff5" };

    MeshRenderer[] _deBuffRenders = new MeshRenderer[5];

    string[] _deBuffRendersPath = { "DeBuff1", "DeBuff2", "DeBuff3", "DeBuff4", "DeBuff5" };

    UIStateAnimation[] _buffPackedSprites = new UIStateAnimation[5];

    /// <summary>
    /// The cooldown animation for each slot is the "cd" child under that slot's object.
    /// </summary>
    string[] _buffPackedPath = { "Buff1/cd", "Buff2/cd", "Buff3/cd", "Buff4/cd", "Buff5/cd" };

    UIStateAnimation[] _deBuffPackedSprites = new UIStateAnimation[5];

    string[] _deBuffPackedPath = { "DeBuff1/cd", "DeBuff2/cd", "DeBuff3/cd", "DeBuff4/cd", "DeBuff5/cd" };

    SpriteText[] _buffText = new SpriteText[5];

    /// <summary>
    /// The cooldown text for each slot is the "cdText" child under that slot's object.
    /// </summary>
    string[] _buffTextPath = { "Buff1/cdText", "Buff2/cdText", "Buff3/cdText", "Buff4/cdText", "Buff5/cdText" };

    SpriteText[] _deBuffText = new SpriteText[5];

    string[] _deBuffTextPath = { "DeBuff1/cdText", "DeBuff2/cdText", "DeBuff3/cdText", "DeBuff4/cdText", "DeBuff5/cdText" };

///////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        // Registers with the GUI system before Init.
        this.RegisterGUI();
    }

    public override bool Init()
    {  
        // Parents this GUI under the panel set in the inspector; it always reports success.
        this.SetParentEx(_buffPanel);
        return true;
    }

	void Start () {      
	}

    public void AdjustPosition()
    {

    }

    private void SetAllRefrence()
    {
    }

    public void SetIcons()
    {
    }

    public void RemoveBuff(Buff buff)
    {

    }

    public void SetOneBuffTexture(int index, string path)
    {
    }

    public void SetOneBuffToolTip(int index, string text)
    {
    }

    public void SetOneDeBuffTexture(int index, string path)
    {
    }

    public void SetOneDeBuffToolTip(int index, string text)
    {
    }

    private void SetRender(MeshRenderer render, string path)
    {
    }

    public void SetBuffCDTime(int index, float cdTime)
    {
    }
    public void SetDeBuffCDTime(int index, float cdTime)
    {
    }

    public override void Hide()
    {

    }

    public override void Show()
    {
    }

    private void PlayUVAnimation(UIStateAnimation theAnimation, float cdTime)
    {
    }
}

/// <summary>
/// Holds a rectangle's position and size together with the width and height of the texture it lies
/// in.
/// </summary>
public class MyRect
{
    public float x, y, width, height;
    public float texw, texh;
    public MyRect(float fx, float fy, float fw, float fh, float tw, float th)
    {
        x = fx; y = fy; width = fw; height = fh;
        texw = tw; texh = th;
    }
}

/// <summary>
/// Describes a texture entry by id, name and load path; tex stays null until it is assigned.
/// </summary>
public class ImgSrcData : System.IComparable
{
    public ulong id;
    public string name;
    public string path;
    public Texture2D tex;
    public ImgSrcData(ulong idx, string na, string ph)
    {
        this.id = idx;
        this.name = na;
        this.path = ph;
    }
    /// <summary>
    /// Orders by texture height. Entries with a missing texture sort before the others and equal
    /// to each other. A non-ImgSrcData argument returns -1.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            // A non-ImgSrcData argument throws InvalidCastException here. A null argument passes
            // the cast but throws on a.tex. Both are caught and return -1.
            ImgSrcData a = (ImgSrcData)obj;
            if (tex == null || a.tex == null)
            {
                // Each side counts 0 if its texture is missing and 1 if present. Both missing
                // gives 0-0=0, only this one missing gives 0-1=-1, and only the other missing
                // gives 1-0=1.
                return (tex == null ? 0 : 1) - (a.tex == null ? 0 : 1);
            }
            // When both textures exist, the entries are ordered by height, shortest first.
            return tex.height.CompareTo(a.tex.height);
        }
        catch (System.Exception)
        {
            return -1;
        }
    }
}

public class ImgData
{
    public ulong id;
    public string name;
    public Vector2 offset;
    public Vector2 uv;
    public Vector3 size;
    public int imgorder;
    public string texpath;
    /// <summary>
    /// Offset, uv, size and texpath are set after construction; imgorder takes the count passed in.
    /// </summary>
    public ImgData(ulong idx, string na, int imgcnt)
    {
        this.id = idx;
        this.name = na;
        this.imgorder = imgcnt;
    }

    /// <summary>
    /// Lists every field as "( id=...; name=...; ... )".
    /// </summary>
    public override string ToString()
    {
        string s = "( id=" + id + "; name=" + name + "; offset=" + offset + "; uv=" + uv + "; size=" + size
            + "; imgorder=" + imgorder + "; texpath=" + texpath + " )";
        return s;
    }
}
