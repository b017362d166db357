/*
 * Shows a number as a row of digit images above a character and animates it. The row rises in
 * viewport space, fades out and, when bIsHx is set, starts enlarged and shrinks back. Init creates
 * the root object and maps glyph keys to texture paths. ShowNumber builds one inactive child per
 * glyph, and Show(true) precomputes a per-step path and alpha decrement. The owner then calls
 * Update once per frame, each call advancing one step; after the last step, Show(false) destroys
 * the glyphs and fires the optional callback set by SetCall_NotifyEnd.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class FloatShow
{
    public enum MoveDir
    {
        FMD_DOWN_UP = 0,
        FMD_UP_DOWN = 1,
        FMD_LEFT_RIGHT = 2,
        FMD_RIGHT_LEFT = 3,
        FMD_FAR_NEAR = 4,
        FMD_NEAR_FAR = 5
    }
    public enum MoveStyle
    {
        FMS_CONSTANT_NORMAL = 0,
        FMS_CONSTANT_UP = 1,
        FMS_CONSTANT_DOWN = 2
    }
    public enum MoveEffectStyle
    {
        FMES_DEFULT = 0,
        FMES_ALPHA_ADD = 1,
        FMES_ALPHA_SUB = 2,
        FMES_TRANS_FROTH = 3,
        FMES_TRANS_FROTH_AAD = 4,
        FMES_TRANS_FROTH_ASB = 5
    }
    /// <summary>
    /// Root object that each step repositions; the glyph objects are parented to it.
    /// </summary>
    public GameObject m_FloatObject;
    private MoveDir m_eMoveDir = MoveDir.FMD_DOWN_UP;
    private MoveStyle m_eMoveStyle = MoveStyle.FMS_CONSTANT_UP;
    private MoveEffectStyle m_eMoveEffectStyle = MoveEffectStyle.FMES_TRANS_FROTH_ASB;
    private List<GameObject> m_lstFloatPart = new List<GameObject>();
    private Dictionary<int, GUITexture> m_mapFloatTextPart = new Dictionary<int, GUITexture>();
    /// <summary>
    /// Maps glyph keys to texture paths: 0 to 9 are digits, -1 is the minus sign and -2 is the plus
    /// sign.
    /// </summary>
    private Dictionary<int, string> m_mapFloatTextIndexData = new Dictionary<int, string>();
    private string m_strNotifyEndClass;
    private string m_strNotifyEndMethod;
    private string objname;
    private Transform objparent;
    /// <summary>
    /// Vertical rise in viewport units. A start at 0.5 ends at 0.8, and the end is never placed
    /// above 0.9.
    /// </summary>
    private float m_fMoveRange = 0.3f;
    /// <summary>
    /// Viewport distance per step, with one step taken per Update. A rise of 0.3 gives about 116
    /// steps.
    /// </summary>
    private float m_fMoveStartSpeed = 0.0026f;
    private float m_fMoveAddSpeed = 0.018f;
    private float m_fMoveEndSpeed = 0.015f;
    private float m_fMoveAlpha = 0.006f;
    /// <summary>
    /// Enlargement factor for the bIsHx effect: glyph size is multiplied by 1 + 2/step.
    /// </summary>
    private float m_fTransFrothRadio = 2.0f;
    private bool m_bIsShowing = false;
    /// <summary>
    /// x and y are the first and last step of the enlargement.
    /// </summary>
    private Vector2 m_FrothRang = new Vector2();

    private Vector3 vStartPos;
    /// <summary>
    /// Index into the precomputed lists of the step to apply next.
    /// </summary>
    private int m_ElapseCount = 0;
    private Rect m_SrcTransRect;
    private Vector3 m_SrcPos;
    private List<Vector3> m_lstMoveTransList = new List<Vector3>();
    private List<float> m_lstAlphaTransList = new List<float>();
    public Color tTransColor;
    public bool bIsHx = false;
    /// <summary>
    /// Chooses the glyph textures in Init, so it must be set before Init is called.
    /// </summary>
    public bool bIsMonster = true;
    /// <summary>
    /// Passed as the only argument to the end callback.
    /// </summary>
    public string ID = "unknow";

    public FloatShow()
    {
        Clear();
    }
    /// <summary>
    /// 初始化函数
    /// </summary>
    /// <returns></returns>
    public bool Init(Transform parent, string name)
    {
        if (parent == null || name.Length <= 0)
        {
            return false;
        }
        m_FloatObject = new GameObject();
        m_FloatObject.name = name;
        if (m_FloatObject == null)
        {
            return false;
        }
        objname = name;
        objparent = parent;
        if (objname != null)
            m_FloatObject.name = objname;

        // With zero x/y scale, a GUITexture is sized and placed purely by its pixelInset.
        m_FloatObject.transform.localScale = new Vector3(0f, 0f, 1f);

        // Monster numbers use textures prefixed with m, so digit 7 loads PicNum/m7 instead of
        // PicNum/7.
        string strIndex = bIsMonster ? "PicNum/m" : "PicNum/";
        for (int i = 0; i < 10; i++)
        {
            LinkerRes(i, strIndex + i);
        }
        LinkerRes(-1, strIndex + "-");
        LinkerRes(-2, strIndex + "+");

        // Viewport point one world unit above the parent; x and y run from 0 to 1 across the
        // screen.
        vStartPos = Camera.main.WorldToViewportPoint(objparent.position + Vector3.up);
        return true;
    }
    //清理
    public void Clear()
    {
        // DestroyImmediate removes the glyph objects at once, so a following ShowNumber starts
        // from an empty row.
        for (int i = 0; i < m_lstFloatPart.Count; i++)
        {
            UnityEngine.Object.DestroyImmediate(m_lstFloatPart[i]);
        }
        m_lstFloatPart.Clear();
        m_lstMoveTransList.Clear();
    }
    /// <summary>
    /// Adopts the caller's dictionary itself rather than copying it, so later LinkerRes calls add
    /// into that dictionary. A null or empty map keeps the current one.
    /// </summary>
    public void LinkerResList(Dictionary<int, string> mapNumResGroup)
    {
        if (mapNumResGroup == null || mapNumResGroup.Count <= 0)
        {
            return;
        }
        m_mapFloatTextIndexData.Clear();
        m_mapFloatTextIndexData = mapNumResGroup;
    }
    public void LinkerRes(int num, string strResPath)
    {
        if (strResPath == null || strResPath.Length <= 0)
        {
            return;
        }
        // Dictionary.Add throws if the key already has a path.
        m_mapFloatTextIndexData.Add(num, strResPath);
    }
    public void ShowNumber(int num, bool bIsSign, bool bIsShow)
    {
        int strSize = num.ToString().Length;
        string strNum = num.ToString();
        Vector2 ScrSize = new Vector2();
        Vector3 NewFrom = Vector3.zero;
        ScrSize.x = 20;
        ScrSize.y = 30;
        GameObject ObjectTemplet = (GameObject)ResourceLoader.Load("Prefabs/Mob/FloatObject", typeof(GameObject));
        // Slot -1 is the sign placed before the digits: positive numbers get a plus, zero and
        // negatives get a minus. For -45 the slots are the minus, then the string's own '-' (which
        // fails TryParse and is skipped), then 4 and 5, giving three glyphs. 120 gives +, 1, 2 and
        // 0.
        for (int i = -1; i < strSize; i++)//strSize 鼐对象个数
        {
            int curNumIndex = 0;
            if (i > -1)
            {
                char ttch = strNum[i];
                if (int.TryParse(ttch.ToString(), out curNumIndex) == false)
                {
                    continue;
                }
            }
            else
            {
                if (num > 0)
                {
                    curNumIndex = -2;
                }
                else
                {
                    curNumIndex = -1;
                }
            }

            GameObject Obj = (GameObject)LoadMachine.InstantiateObject(ObjectTemplet);
            Obj.name = "num_" + num + "_" + i;
            Obj.transform.position = m_FloatObject.transform.position;
            // A key missing from the glyph map throws KeyNotFoundException here.
            Obj.transform.GetComponent<GUITexture>().texture = (Texture)ResourceLoader.Load(m_mapFloatTextIndexData[curNumIndex], typeof(Texture));
            Obj.transform.GetComponent<GUITexture>().transform.localScale = new Vector3(0f, 0f, 1);
            // NewFrom.x grows by 20 before each use, so glyphs sit at x = 20, 40, 60 and so on,
            // each 20 by 30 pixels. A skipped slot does not advance it.
            Obj.transform.GetComponent<GUITexture>().pixelInset = new Rect(NewFrom.x += ScrSize.x, 0, ScrSize.x, ScrSize.y);
            // A glyph whose texture did not load is neither parented nor added to the parts list.
            if (Obj.transform.GetComponent<GUITexture>().texture == null)
            {
                continue;
            }
            Obj.transform.parent = m_FloatObject.transform;
            // Glyphs stay hidden until Show(true) activates them.
            Obj.SetActiveRecursively(false);
            m_lstFloatPart.Add(Obj);
        }
        // With bIsShow false, the glyphs are only built, and Show(true) must be called separately.
        if (bIsShow)
        {
            Show(bIsShow);
        }
    }

    public void ShowNumber(int num)
    {
        ShowNumber(num, true, true);
    }

    public void Show(bool bIsShow)
    {
        // Ending a show destroys the glyphs and stops updates before the callback runs.
        if (bIsShow == false)
        {
            Clear();
            m_bIsShowing = bIsShow;
            OnNotifyEndCallBack();
            return;
        }
        // The path is computed from vStartPos as set by Init or the previous Show, before
        // vStartPos is refreshed below.
        ReadyTransData();

        vStartPos = Camera.main.WorldToViewportPoint(objparent.position + Vector3.up);
        m_FloatObject.transform.position = vStartPos;

        for (int i = 0; i < m_lstFloatPart.Count; i++)
        {
            m_lstFloatPart[i].SetActiveRecursively(true);
        }
        m_bIsShowing = bIsShow;
    }
    private void ReadyTransData()
    {
        // With no glyphs, the previous lists and step index are left unchanged.
        if (m_lstFloatPart.Count <= 0)
        {
            return;
        }
        m_ElapseCount = 0;
        m_lstMoveTransList.Clear();
        m_lstAlphaTransList.Clear();
        // Only the down-to-up direction builds a path. For any other direction both lists stay
        // empty, and the first RunTrans ends the show.
        if (m_eMoveDir == MoveDir.FMD_DOWN_UP)
        {
            float EndPosY = vStartPos.y + m_fMoveRange;
            float SrcAlpha = m_lstFloatPart[0].GetComponent<GUITexture>().color.a;
            m_SrcTransRect = m_lstFloatPart[0].GetComponent<GUITexture>().pixelInset;
            m_SrcPos = m_lstFloatPart[0].GetComponent<GUITexture>().transform.position;

            // The cap keeps the number on screen. A start at 0.7 rises only 0.2 to 0.9, about 77
            // steps, and a start at or above 0.9 produces no steps.
            if (EndPosY > 0.9f)
            {
                EndPosY = 0.9f;
            }
            int TotleCount = 0;
            // This first pass only counts steps so the fade can be spread over the whole path.
            // Float accumulation can make the count differ by one from range divided by step.
            for (float fPosY = vStartPos.y; fPosY < EndPosY; fPosY += m_fMoveStartSpeed)
            {
                TotleCount++;
            }
            // For 116 steps, FrothAlphaStart is 29 × 3 = 87 and the enlargement runs from step 1
            // to 23 × 4 = 92. Integer division rounds both down.
            int FrothAlphaStart = (TotleCount / 4) * 3;
            m_FrothRang.x = 1;
            m_FrothRang.y = (TotleCount / 5) * 4;
            // TotleCount keeps its full value in this loop, so for the FROTH_ASB style every step
            // gets a decrement of SrcAlpha/TotleCount. Over the whole path the alpha therefore
            // falls by SrcAlpha, to about zero. Other styles add no alpha entries.
            for (float fPosY = vStartPos.y; fPosY < EndPosY; fPosY += m_fMoveStartSpeed)
            {
                Vector3 NewMoveOP = new Vector3(objparent.position.x, objparent.position.y, objparent.position.z);
                NewMoveOP.x = UnityEngine.Random.RandomRange(vStartPos.x - 0.3f, NewMoveOP.x + 0.3f);
                // Path points keep the starting x and z; only y changes.
                Vector3 NewMove = new Vector3(vStartPos.x, fPosY, vStartPos.z);
                m_lstMoveTransList.Add(NewMove);
                if (TotleCount >= FrothAlphaStart)
                {
                    if (m_eMoveEffectStyle == MoveEffectStyle.FMES_TRANS_FROTH_ASB)
                    {
                        m_lstAlphaTransList.Add(SrcAlpha / TotleCount);
                    }

                }
                else
                {
                    m_lstAlphaTransList.Add(SrcAlpha);
                }
            }
        }
    }

    /// <summary>
    /// Applies one precomputed step: moves the root, lowers each glyph's alpha, resizes and
    /// re-places it, then advances the step index.
    /// </summary>
    private void RunTrans()
    {
        if (m_FloatObject == null)
        {
            return;
        }
        // Past the last step the show ends, which destroys the glyphs.
        if (m_ElapseCount >= m_lstMoveTransList.Count)
        {
            Show(false);
            return;
        }
        m_FloatObject.transform.position = m_lstMoveTransList[m_ElapseCount];
        float EndPosY = (vStartPos.y + m_fMoveRange) / m_fMoveStartSpeed * 0.6f;
        float SrcAlpha = m_lstFloatPart[0].GetComponent<GUITexture>().color.a;
        Rect SrcRect = new Rect(m_SrcTransRect);
        for (int i = 0; i < m_lstFloatPart.Count; i++)
        {
            m_lstFloatPart[i].SetActiveRecursively(true);
            GUITexture ttg = m_lstFloatPart[i].transform.GetComponent<GUITexture>();
            if (ttg == null)
            {
                continue;
            }
            // Alpha and size change only for the FROTH_ASB style, which is the default.
            if (m_eMoveEffectStyle == MoveEffectStyle.FMES_TRANS_FROTH_ASB)
            {
                Color CurColor = ttg.color;
                CurColor.a -= m_lstAlphaTransList[m_ElapseCount];
                ttg.color = CurColor;
                float NewWidth = m_SrcTransRect.width;
                float NewHeight = m_SrcTransRect.height;
                // Enlargement depends on the step index: step 1 gives 3x, step 2 gives 2x, step 10
                // gives 1.2x, and after step 92 of 116 the size returns to the original. Starting
                // at step 1 avoids dividing by zero.
                if (bIsHx == true && m_ElapseCount >= m_FrothRang.x && m_ElapseCount <= m_FrothRang.y)
                {
                    NewWidth = m_SrcTransRect.width * (1f + m_fTransFrothRadio / m_ElapseCount);
                    NewHeight = m_SrcTransRect.height * (1f + m_fTransFrothRadio / m_ElapseCount);
                }
                // Glyph i is placed one current width to the right of the first glyph's left edge,
                // so the glyphs stay adjacent as they grow. With width 20 and left 20 they sit at
                // 20, 40, 60, all anchored to the first glyph's original inset.
                ttg.pixelInset = new Rect(SrcRect.left + NewWidth * i, SrcRect.top, NewWidth, NewHeight);
            }
        }
        m_ElapseCount++;
    }
    /// <summary>
    /// 帧函数
    /// </summary>
    public void Update()
    {
        // FloatShow is not a MonoBehaviour, so this runs only when its owner calls it.
        if (m_bIsShowing)
        {
            RunTrans();
        }
    }

    /// <summary>
    /// A null name throws. An empty name is ignored and keeps any earlier callback.
    /// </summary>
    public void SetCall_NotifyEnd(string classname, string methodname)
    {
        if (classname.Length <= 0 || methodname.Length <= 0)
        {
            return;
        }
        m_strNotifyEndClass = classname;
        m_strNotifyEndMethod = methodname;
    }
    private void OnNotifyEndCallBack()
    {
        if (m_strNotifyEndClass == null || m_strNotifyEndClass.Length <= 0 || m_strNotifyEndMethod == null || m_strNotifyEndMethod.Length <= 0)
        {
            return;
        }
        // Type.GetType with a plain name searches only the calling assembly and mscorlib, so other
        // types need an assembly-qualified name. An unknown name skips the callback without error.
        Type classtype = Type.GetType(m_strNotifyEndClass);
        if (classtype == null)
        {
            return;
        }
        MethodInfo methodInfo;
        object obj;

        // GetMethod finds a public method by name. Activator needs a public parameterless
        // constructor, and the method runs on this fresh instance, not on any existing object.
        methodInfo = classtype.GetMethod(m_strNotifyEndMethod);
        obj = Activator.CreateInstance(classtype);

        if (obj == null)
        {
            return;
        }

        // The method receives ID as its single argument, so it must take one string parameter.
        methodInfo.Invoke(obj, new object[] { this.ID });
        // The names are cleared after one call, so the callback fires once per registration.
        m_strNotifyEndClass = string.Empty;
        m_strNotifyEndMethod = string.Empty;
    }
}
//END
