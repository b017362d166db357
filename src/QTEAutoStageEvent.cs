/*
 * Runs a QTE as an ordered list of stage behaviours, each with its own list of timed event
 * behaviours, all read from the config text. TextRead fills the stage list and a parallel list of
 * event-node lists. Init resets the counters and drops stages whose Init fails. UpdateStage,
 * called once per frame by a subclass, runs the current stage, starts that stage's events when
 * their time is reached, and updates each started behaviour until it ends. QuitStage quits the
 * current stage and all started behaviours, then empties both lists.
 */
using UnityEngine;
using System;
using UnityUtility;
using System.Collections.Generic;

public class QTEAutoStage : QTEBase
{
    protected float m_fStartTime;

    //当前状态
    protected short m_sCurrentState = 0;

    protected int currentStage;
    protected float timeCount;

    /// <summary>
    /// Stage behaviours; index i lines up with m_cBevNodes[i], and only currentStage is updated
    /// each frame.
    /// </summary>
    protected List<QTEBev> bevSatges = new List<QTEBev>();

    protected List<List<QTEEventNode>> m_cBevNodes = new List<List<QTEEventNode>>();

    /// <summary>
    /// Event behaviours started by UpdateStage that are still running; they keep running after
    /// their stage ends, until their own Update returns false or QuitStage quits them.
    /// </summary>
    protected List<QTEBev> bevNodes = new List<QTEBev>();

    public QTEAutoStage()
    {

    }

    /// <summary>
    /// Deep copy: every stage and event node is cloned, and node copies start with isAdded false,
    /// so a clone plays its events afresh. Null node lists are skipped, and running behaviours and
    /// counters are not copied.
    /// </summary>
    public QTEAutoStage(QTEAutoStage qte)
        : base(qte)
    {
        bevSatges = new List<QTEBev>();
        foreach (var node in qte.BevStage)
        {
            bevSatges.Add(node.Clone());
        }

        m_cBevNodes = new List<List<QTEEventNode>>();
        foreach (var roleBevSet in qte.m_cBevNodes)
        {
            if (roleBevSet != null)
            {
                List<QTEEventNode> newRoleBevSet = new List<QTEEventNode>();
                foreach (var node in roleBevSet)
                {
                    newRoleBevSet.Add(new QTEEventNode(node));
                }
                m_cBevNodes.Add(newRoleBevSet);
            }
        }
    }

    public List<QTEBev> BevStage
    {
        get { return bevSatges; }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        //清理播放信息
        bevSatges.Clear();
        m_cBevNodes.Clear();

        // Layout after the base fields: a stage count, then for each stage its type name, its own
        // fields, an event count and that many event nodes.
        int roleNum = int.Parse(infoList[index++]);

        for (int i = 0; i < roleNum; ++i)
        {
            string infoType = infoList[index++];

            QTEBev bevRole = null;

            //读取QTERole信息
            bevRole = (QTEBev)Activator.CreateInstance(Type.GetType(infoType));

            if (bevRole != null)
            {
                bevRole.TextRead(infoList, ref index);
                bevSatges.Add(bevRole);
            }

            List<QTEEventNode> roleBevSet = new List<QTEEventNode>();

            int bevNum = int.Parse(infoList[index++]);

            for (int j = 0; j < bevNum; j++)
            {
                QTEEventNode node = new QTEEventNode();
                node.TextRead(infoList, ref index);
                roleBevSet.Add(node);
            }

            m_cBevNodes.Add(roleBevSet);
        }
    }

    protected bool UpdateStage()
    {
        if (bevSatges.Count > 0)
        {
            timeCount += GameTime.deltaTime;

            // Reached once the last stage has reported done; the frame that finished it still
            // returned true.
            if (currentStage >= bevSatges.Count)
            {
                return false;
            }


            if (m_cBevNodes[currentStage].Count > 0)
            {
                for (int i = 0; i < m_cBevNodes[currentStage].Count; i++)
                {
                    QTEEventNode node = m_cBevNodes[currentStage][i];
                    // Each node fires once per play, when the time spent in the current stage
                    // reaches node.time; a node at 0.5 fires on the first frame where timeCount is
                    // at least 0.5.
                    if (!node.isAdded && timeCount >= node.time)
                    {
                        //如果不允许多个
                        if (!node.qteBev.isMultiBev)
                        {
                            // Only the first running behaviour of the same type is quit and
                            // removed before the new one starts.
                            for (int j = 0; j < bevNodes.Count; j++)
                            {
                                if (bevNodes[j].GetType() == node.qteBev.GetType())
                                {
                                    bevNodes[j].Quit();
                                    bevNodes.RemoveAt(j);
                                    break;
                                }
                            }
                        }

                        if (node.qteBev.Init(this))
                        {
                            bevNodes.Add(node.qteBev);
                        }

                        // Set even when Init failed, so a failed event is not retried.
                        node.isAdded = true;
                    }
                }
            }


            // A stage ends when its Update returns false, and the next frame works on the
            // following stage.
            if (!bevSatges[currentStage].Update())
            {
                currentStage++;
                timeCount = 0;//除了第一次，其他计时器从0开始
            }
        }
        else
        {
            return false;
        }

        if (bevNodes.Count > 0)
        {
            // Iterates backwards so RemoveAt does not skip the element after a removed one.
            for (int i = bevNodes.Count - 1; i >= 0; i--)
            {
                if (!bevNodes[i].Update())
                {
                    bevNodes.RemoveAt(i);
                }
            }
        }

        return true;
    }


    public override QTEBase Clone()
    {
        QTEAutoStage qte = new QTEAutoStage(this);
        return qte;
    }

    protected void QuitStage()
    {
        if (BevStage.Count > 0 && currentStage < BevStage.Count)
        {
            bevSatges[currentStage].Quit();
        }
        if (bevNodes.Count > 0)
        {
            foreach (var node in bevNodes)
            {
                node.Quit();
            }
        }

        // With the stage list empty, later UpdateStage calls return false until TextRead refills
        // it.
        bevSatges.Clear();

        bevNodes.Clear();
    }

    protected void Init()
    {
        m_sCurrentState = 1;
        currentStage = 0;
        timeCount = 0;

        bevNodes.Clear();

        if (BevStage.Count > 0) //先进行一次Init，排除游戏对象已经被销毁的情况（否则执行role相关的原子函数时，会由于游戏对象已被销毁而报错）
        {
            // Backwards so RemoveAt keeps the lower indices valid; the matching event list is
            // removed too, keeping the two lists aligned.
            for (int i = BevStage.Count - 1; i >= 0; i--)
            {
                if (!BevStage[i].Init(this))
                {
                    BevStage.RemoveAt(i);
                    if (i < m_cBevNodes.Count)
                    {
                        m_cBevNodes.RemoveAt(i);
                    }
                }
            }
        }
    }
}

public class QTEEventNode
{
    public bool isAdded;

    public QTEEventNode()
    {
        isAdded = false;
    }

    /// <summary>
    /// Clones the behaviour so each copy runs its own instance; isAdded is reset rather than
    /// copied.
    /// </summary>
    public QTEEventNode(QTEEventNode clone)
    {
        isAdded = false;
        time = clone.time;
        qteBev = clone.qteBev.Clone();
    }

    public float time { get; private set; }

    public QTEBev qteBev { get; private set; }

    public void TextRead(List<string> infoList, ref int index)
    {
        // Node layout: behaviour type name, trigger time (compared with time spent in the stage),
        // then the behaviour's own fields.
        string infoType = infoList[index++];

        QTEBev bev = (QTEBev)Activator.CreateInstance(Type.GetType(infoType));

        time = float.Parse(infoList[index++]);

        bev.TextRead(infoList, ref index);

        qteBev = bev;
    }
}
