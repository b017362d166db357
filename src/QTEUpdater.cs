/*
 * Runs the QTEs started through QTEManager.StartQTE that no role state drives: each is taken from
 * the QTE table by id (a fresh clone), bound to its source role and target, and updated every
 * frame until its Update reports false, when it is quit and dropped. QuitQte ends the running
 * QTEs of one id at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEUpdater : MonoBehaviour
{
    private List<QTEBase> m_lstQTE = new List<QTEBase>();

    public QTEBase AddQTE(Role source, Role target, int id)
    {
        QTEBase qte = Singleton<QTEManager>.GetInstance().GetQTE(id);
        if (qte == null || !qte.Init(source, target))
        {
            return null;
        }
        return AddQTE(qte);
    }

    public QTEBase AddQTE(Role source, GameObject target, int id)
    {
        QTEBase qte = Singleton<QTEManager>.GetInstance().GetQTE(id);
        if (qte == null || !qte.Init(source, target))
        {
            return null;
        }
        return AddQTE(qte);
    }

    public QTEBase AddQTE(Role source, int id)
    {
        QTEBase qte = Singleton<QTEManager>.GetInstance().GetQTE(id);
        if (qte == null || !qte.Init(source))
        {
            return null;
        }
        return AddQTE(qte);
    }

    public QTEBase AddQTE(QTEBase qte)
    {
        if (qte != null && !m_lstQTE.Contains(qte))
        {
            m_lstQTE.Add(qte);
        }
        return qte;
    }

    public void QuitQte(int id)
    {
        for (int i = m_lstQTE.Count - 1; i >= 0; i--)
        {
            if (m_lstQTE[i].ID == id)
            {
                QTEBase qte = m_lstQTE[i];
                m_lstQTE.RemoveAt(i);
                qte.Quit();
            }
        }
    }

    public int Count
    {
        get { return m_lstQTE.Count; }
    }

    void Update()
    {
        // Iterates over a copy: a QTE may start or quit others while it updates.
        QTEBase[] running = m_lstQTE.ToArray();
        for (int i = 0; i < running.Length; i++)
        {
            QTEBase qte = running[i];
            if (!m_lstQTE.Contains(qte))
            {
                continue;
            }
            if (!qte.Update())
            {
                m_lstQTE.Remove(qte);
                qte.Quit();
            }
        }
    }
}
