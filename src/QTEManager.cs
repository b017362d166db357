/*
 * Loads every QTE template from the config table once, when the singleton is built, and keys them
 * by ID; GetQTE hands out clones, so the templates themselves are never played. The first StartQTE
 * call creates a QTEUpdater component on a new GameObject, and every StartQTE overload passes its
 * request to that updater.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class QTEManager : Singleton<QTEManager>
{
    private Dictionary<int, QTEBase> m_mapQTEs = new Dictionary<int, QTEBase>();

    private QTEUpdater qteUpdater;

    public QTEManager()
    {
        TextLoad();
    }

    #region 播放普通QTE需要的方法

    public void StartQTE(Role source, Role target, int id)
    {
        if (qteUpdater == null)
        {
            CreatUpdater();
        }

        qteUpdater.AddQTE(source, target, id);
    }

    public void StartQTE(Role source, GameObject target, int id)
    {
        if (qteUpdater == null)
        {
            CreatUpdater();
        }

        qteUpdater.AddQTE(source, target, id);
    }

    public void StartQTE(Role source, int id)
    {
        if (qteUpdater == null)
        {
            CreatUpdater();
        }

        qteUpdater.AddQTE(source, id);
    }

    public void StartQTE(QTEBase qte)
    {
        if (qteUpdater == null)
        {
            CreatUpdater();
        }

        qteUpdater.AddQTE(qte);
    }

    public void QuitQte(int id)
    {
        if (qteUpdater != null)
        {
            // Does nothing until a StartQTE call has created the updater.
            qteUpdater.QuitQte(id);
        }
    }
    #endregion

    private void CreatUpdater()
    {
        GameObject qteParent = new GameObject("QTEUpdater");
        qteUpdater = qteParent.AddComponent<QTEUpdater>();
    }

    public void TextLoad()
    {
        List<string> infoList = new List<string>();

        infoList = UtilityLoader.LoadConfText("conf/DataFile/QTE/QTETable");

        m_mapQTEs.Clear();

        int index = 0;
        // Each record is a type name followed by that type's fields, and TextRead advances index
        // to the next record. Dictionary.Add throws on a repeated ID.
        while (index < infoList.Count)
        {
            QTEBase qte = null;

            string infoType = infoList[index++];

            Type type = Type.GetType(infoType);

            qte = (QTEBase)Activator.CreateInstance(type);

            qte.TextRead(infoList, ref index);

            if (qte != null)
            {
                m_mapQTEs.Add(qte.ID, qte);
            }
        }
    }

    //根据id返回QTE
    public QTEBase GetQTE(int id)
    {
        // Returns a fresh clone on each call, so two callers never share run state; unknown IDs
        // give null.
        if (m_mapQTEs.ContainsKey(id))
        {
            return m_mapQTEs[id].Clone();
        }

        return null;
    }
}
