using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 飘字容器
/// </summary>
public class FloatShowContainer : Singleton<FloatShowContainer>
{
    static List<FloatShow> m_FloatList;
    static List<string> m_FloatPreList;
    static GameObject m_Obj;
    static int m_FloatSeq = 0;

    public bool bIsMonster = true;
    public Color tColor;

    private bool bIsDeling = false;

    List<string> ids;

    public FloatShowContainer()
    {
        Init();
    }

    /// <summary>
    /// 显示数字
    /// </summary>
    /// <param name="num"></param>
    /// <param name="role"></param>
    /// <param name="bIsHX">是否暴击</param>
    public void ShowNum(int num,Role role,bool bIsHX)
    {
        Init();

        FloatShow tFloatTemp = new FloatShow();

        // The suffix is a running sequence number, so an ID is never reused by a later number.
        tFloatTemp.ID = role.RoleName + "_ftx__" + (m_FloatSeq++);//产生一个唯一ID
        m_FloatPreList.Add(tFloatTemp.ID);
        tFloatTemp.bIsMonster = bIsMonster;
        tFloatTemp.Init(role.GetTrans(), tFloatTemp.ID);
        tFloatTemp.m_FloatObject.transform.parent = m_Obj.transform;

        tFloatTemp.SetCall_NotifyEnd("FloatShowContainer", "OnMoveTextEnd");

        tFloatTemp.bIsHx = bIsHX;

        if(bIsHX)
            tFloatTemp.tTransColor = tColor;

        m_FloatList.Add(tFloatTemp);

        tFloatTemp.ShowNumber(num);

        bIsDeling = false;


    }

    public void Clear()
    {
        // Empty or never-initialised list: nothing to tear down.
        if (m_FloatList == null || m_FloatList.Count < 1)
            return;

        // Set before tearing down so Update skips ticking entries while they are destroyed; the
        // next ShowNum clears it.
        bIsDeling = true;

        if (ids == null)
            ids = new List<string>();

        // IDs are copied first because OnMoveTextEnd removes from m_FloatList, which would break a
        // foreach over that list.
        ids.Clear();

        foreach (FloatShow sInfo in m_FloatList)
        {
            if (sInfo != null)
            {
                ids.Add(sInfo.ID);
            }
        }

        foreach (string t_ID in ids)
        {
            OnMoveTextEnd(t_ID);
        }
    }


    public void Update()
    {
        // bIsDeling is only cleared by ShowNum, so after Clear no entries tick until a new number
        // is shown.
        if (m_FloatList == null || bIsDeling)
            return;

        for (int i = 0; i < m_FloatList.Count; i++)
        {
            FloatShow sInfo = m_FloatList[i];
            if (sInfo != null)
            {
                sInfo.Update();
            }
        }

    }

    /// <summary>
    /// 动画结束事件
    /// </summary>
    /// <param name="ID"></param>
    public void OnMoveTextEnd(string ID)
    {
        if (m_FloatList == null || m_FloatList.Count <= 0)
            return;

        // Only IDs registered by ShowNum are torn down; unknown or already-finished IDs are
        // ignored.
        if (!m_FloatPreList.Contains(ID))
            return;

        // Walking backwards keeps removal from shifting unvisited entries, so every entry with
        // this ID is torn down.
        for (int i = m_FloatList.Count - 1; i >= 0; i--)
        {
            if (m_FloatList[i].ID == ID)
            {
                FloatShow sInfo = m_FloatList[i];
                GameObject.DestroyImmediate(sInfo.m_FloatObject);
                m_FloatList.Remove(sInfo);
            }
        }

        // The child named by ID is looked up and destroyed as well, and the ID is removed from
        // m_FloatPreList.
        Transform t_target = m_Obj.transform.FindChild(ID);

        if (t_target != null)
        {
            GameObject.DestroyImmediate(t_target.gameObject);
        }
        m_FloatPreList.Remove(ID);
    }


    /// <summary>
    /// Lazily creates the shared static lists and the "FloatOBJ" parent, also recreating the parent
    /// if it has been destroyed.
    /// </summary>
    void Init()
    {
        if (m_FloatList == null)
            m_FloatList = new List<FloatShow>();

        if (m_FloatPreList == null)
            m_FloatPreList = new List<string>();

        if (m_Obj == null)
        {
            m_Obj = new GameObject();
            m_Obj.name = "FloatOBJ";
        }
    }
}
