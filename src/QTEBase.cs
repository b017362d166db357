/*
 * Defines the QTE base class and three of its kinds. QTEBase supplies ID and name parsing,
 * cloning, and no-op or failing defaults for the Init overloads, target accessors and state
 * switches. It also has two helpers that turn a configured position or rotation into world space.
 * QTEGameObj plays staged behaviours between a role and a GameObject, and QTEGameObjSingle does
 * the same for a lone GameObject. QTEGameObjPrelude runs a per-target QTE on each watched object;
 * on a button press it picks one target through filter and priority rules and starts a follow-up
 * QTE, which takes over until it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


public class QTEBase
{


    /// <summary>
    /// Shared by every QTE instance, not held per object: a follow-up QTE started by any prelude is
    /// kept here, and while it is set every prelude skips its button check.
    /// </summary>
    protected static QTEBase theOnlyQTE;

    public QTEBase() { }

    /// <summary>
    /// Copies only ID and name; subclasses copy their own configuration in their copy constructors.
    /// </summary>
    public QTEBase(QTEBase clone)
    {
        ID = clone.ID;
        name = clone.name;
    }

    public int ID { get; private set; }

    public string name { get; private set; }

    //QTE播放完成后的事件处理函数
    public QTEEventHandler OnQTEEnd;
    public QTEEventHandler OnQTEQuit;
    public QTEEventHandler OnQTEUpdate;
    public QTEEventHandler OnQTEFinished;

    /// <summary>
    /// Reads ID then name from consecutive entries and advances index past them, so subclasses call
    /// this first and continue from the updated index.
    /// </summary>
    public virtual void TextRead(List<string> infoList, ref int index)
    {

        ID = int.Parse(infoList[index++]);
        name = infoList[index++];

    }

    public virtual QTEBase Clone()
    {
        return new QTEBase(this);
    }
    public virtual bool Update()
    {
        return true;
    }

    //初始化，赋值添加
    public virtual bool Init(Role sourceRole, Role targetRole)
    {
        // Default for every Init overload here: it fails, so only a subclass overriding the
        // overload that matches its target kind can start.
        return false;
    }
    public virtual bool Init(Role sourceRole, GameObject targetGameObj)
    {
        return false;
    }
    public virtual bool Init(Role role)
    {
        return false;
    }
    public virtual bool Init(GameObject gameObj)
    {
        return false;
    }
    public virtual void Quit() { }

    public virtual Role GetTargetRole(int index)
    {
        return null;
    }

    public virtual Role[] GetTargetRoles()
    {
        return null;
    }

    public virtual GameObject GetTargetGameObj(int index)
    {
        return null;
    }

    public virtual GameObject[] GetTargetGameObjs()
    {
        return null;
    }

    public virtual Role GetSourceRole()
    {
        return null;
    }

    public virtual GameObject GetSourceGameObj()
    {
        return null;
    }

    public virtual Role GetTargetRole()
    {
        return null;
    }


    public virtual GameObject GetTargetGameObj()
    {
        return null;
    }


    public virtual Transform GetSourceTrans()
    {
        return null;
    }

    public virtual Transform GetTargetTrans()
    {
        return null;
    }

    public virtual Transform GetTargetTrans(int index)
    {
        return null;
    }

    public virtual void ChangeStage(int index)
    {
      
    }

    public virtual void AddTargetRole(Role role)
    {

    }

    public virtual void RemoveTargetRole(Role role)
    {

    }
    public virtual void RemoveTargetRole()
    {
        
    }

    public virtual void AddTargetGameObj(GameObject gameObj)
    {

    }

    public virtual void RemoveTargetGameObj(GameObject gameObj)
    {

    }

    public virtual void ChangeRoleStateToQTE()
    {

    }

    public virtual void ChangeRoleStateToIdle()
    {

    }

    /// <summary>
    /// Type 0 reads pos in the move transform's local space, 1 in the relative transform's local
    /// space, and 2 as a world position; any other type gives the origin. For example, type 0 with
    /// pos (0,0,2) yields the point 2 units along move's forward axis, scaled by move's scale.
    /// </summary>
    public static Vector3 GetPosByType(int type, Vector3 pos, Transform move, Transform relative)
    {
        Vector3 newPos = Vector3.zero;

        switch (type)
        {
            //相对移动角色
            case 0:

                newPos = move.TransformPoint(pos);

                break;

            //相对QTE相对角色
            case 1:

                newPos = relative.TransformPoint(pos);

                break;
            //相对世界，绝对值
            case 2:

                newPos = pos;

                break;
            default:

                break;

        }

        return newPos;
    }

    /// <summary>
    /// Same type codes as GetPosByType, but angles are added component-wise: type 1 with relative
    /// at (0,90,0) and Elu (0,45,0) gives (0,135,0). Unknown types give zero.
    /// </summary>
    public static Vector3 GetEluByType(int type, Vector3 Elu, Transform move, Transform relative)
    {
        Vector3 newEulers = Vector3.zero;

        switch (type)
        {
            //相对移动角色
            case 0:

                newEulers = move.eulerAngles + Elu;

                break;

            //相对QTE相对角色
            case 1:

                newEulers = relative.eulerAngles + Elu;

                break;

            //相对世界，绝对值
            case 2:

                newEulers = Elu;

                break;
            default:

                break;

        }

        return newEulers;
    }



}

public class QTEGameObj : QTEAutoStage
{
    public QTEGameObj() { }

    public QTEGameObj(QTEGameObj qte)
        : base(qte)
    {

    }

    public Role m_cPlayer { get; private set; }
    public GameObject m_cTargetGo { get; private set; }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    /// <summary>
    /// Ends the QTE once the player reference is null or the stages are done, quitting the stages
    /// in both cases.
    /// </summary>
    public override bool Update()
    {
        if (m_cPlayer == null)
        {
            //如果角色对象在内存里已被销毁，则不能再继续使用，否则会产生引用null对象而报错
            Quit();
            return false;
        }

        if (!UpdateStage())
        {
            Quit();
            return false;
        }

        return true;
    }

    public override QTEBase Clone()
    {
        QTEGameObj qte = new QTEGameObj(this);
        return qte;
    }

    public override void Quit()
    {
        QuitStage();
    }

    /// <summary>
    /// Both arguments must be non-null; every call overwrites the stored pair and restarts from the
    /// first stage.
    /// </summary>
    public override bool Init(Role player, GameObject targetGo)
    {
        if (player == null || targetGo == null)
        {
            return false;
        }

        //每次初始化播放都清理列表

        m_cPlayer = player;
        m_cTargetGo = targetGo;

        Init();

        return true;
    }

    //响应播放QTE时，播放对象的状态切换
    public override void ChangeRoleStateToQTE()
    {
        // Switches the player's control state machine into its QTE state; the target object has no
        // state to switch.
        if (m_cPlayer != null)
        {
            ModControlMFS control = m_cPlayer.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventQTE(true));
        }
    }

    //QTE播放结束时，播放对象的状态切换
    public override void ChangeRoleStateToIdle()
    {
        if (m_cPlayer == null)
        {
            return;
        }

        ModControlMFS control = m_cPlayer.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        control.ChangeState(new ControlEventIdle(true));
    }

    //获取播放对象
    public override Role GetSourceRole()
    {
        return m_cPlayer;
    }
    //获取目标对象
    public override GameObject GetTargetGameObj()
    {
        return m_cTargetGo;
    }

    /// <summary>
    /// Dereferences the player directly, so call it only while m_cPlayer is set.
    /// </summary>
    public override Transform GetSourceTrans()
    {
        return m_cPlayer.GetTrans();
    }

    public override Transform GetTargetTrans()
    {
        return m_cTargetGo.transform;
    }
}

public class QTEGameObjPrelude : QTEBase
{
    /// <summary>
    /// Id of the follow-up QTE started on a button press.
    /// </summary>
    int m_iNextQteID;
    /// <summary>
    /// Id of the QTE cloned for each target object.
    /// </summary>
    int m_iTargetQTEId;
    /// <summary>
    /// Id passed to QTEButtonManager to get the button this prelude listens to.
    /// </summary>
    private int m_iKeyId;

    private PriorityRuleBase priorityRule;

    Role m_SourceRole;
    /// <summary>
    /// Filters applied in list order, each to the previous one's result.
    /// </summary>
    List<SelectRuleBase> selectRule = new List<SelectRuleBase>();

    /// <summary>
    /// Parallel to targetQTE: index i of both lists belongs to the same target, and every add and
    /// remove touches both.
    /// </summary>
    List<GameObject> targetGameObjList = new List<GameObject>();
    List<QTEBase> targetQTE = new List<QTEBase>();

    private QTEButtonBase qteButton;


    public QTEGameObjPrelude() { }


    /// <summary>
    /// Copies configuration only: select rules are cloned, the priority rule object is shared with
    /// the source, and targets, source role and button are left empty.
    /// </summary>
    public QTEGameObjPrelude(QTEGameObjPrelude clone)
        : base(clone)
    {
        m_iNextQteID = clone.m_iNextQteID;
        m_iTargetQTEId = clone.m_iTargetQTEId;
        m_iKeyId = clone.m_iKeyId;

        selectRule.Clear();
        foreach (var rule in clone.selectRule)
        {
            selectRule.Add(rule.Clone());
        }

        priorityRule = clone.priorityRule;
    }

    public override QTEBase Clone()
    {
        return new QTEGameObjPrelude(this);
    }

    /// <summary>
    /// After ID and name come the next QTE id, the target QTE id, the key id and a rule count. Each
    /// rule is a type name plus its fields, then a flag entry; when the flag starts with TRUE, a
    /// priority rule type name and its fields follow.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iNextQteID = int.Parse(infoList[index++]);
        m_iTargetQTEId = int.Parse(infoList[index++]);
        m_iKeyId = int.Parse(infoList[index++]);

        //过滤规则配置

        int ruleCount = int.Parse(infoList[index++]);

        selectRule.Clear();

        for (int i = 0; i < ruleCount; i++)
        {
            string infoType = infoList[index++];
            SelectRuleBase rule = (SelectRuleBase)Activator.CreateInstance(Type.GetType(infoType));
            rule.TextRead(infoList, ref index);

            selectRule.Add(rule);
        }

        //优先级配置
        if (infoList[index++].StartsWith("TRUE"))
        {
            string infoType = infoList[index++];
            PriorityRuleBase rule = (PriorityRuleBase)Activator.CreateInstance(Type.GetType(infoType));
            rule.TextRead(infoList, ref index);

            priorityRule = rule;
        }
    }

    /// <summary>
    /// The first successful call fixes the source role and looks up the button; later calls, until
    /// Quit, only add more targets.
    /// </summary>
    public override bool Init(Role sourceRole, GameObject targetObj)
    {
        if (sourceRole == null || targetObj == null)
        {
            return false;
        }

        if (m_SourceRole == null)
        {
            m_SourceRole = sourceRole;
            qteButton = Singleton<QTEButtonManager>.GetInstance().GetQTEButtonByID(m_iKeyId);
        }

        AddTargetGameObj(targetObj);

        return true;
    }

    public override void AddTargetGameObj(GameObject gameObj)
    {
        if (gameObj == null)
        {
            return;
        }

        // Duplicates are ignored. A null QTE is still added so the two lists stay aligned.
        if (!targetGameObjList.Contains(gameObj))
        {
            targetGameObjList.Add(gameObj);

            QTEBase qte = Singleton<QTEManager>.GetInstance().GetQTE(this.m_iTargetQTEId);

            if (qte != null)
            {
                qte.Init(gameObj);
            }

            targetQTE.Add(qte);
        }
    }

    public override void RemoveTargetGameObj(GameObject gameObj)
    {
        if (gameObj == null)
        {
            return;
        }

        if (targetGameObjList.Contains(gameObj))
        {
            int index = targetGameObjList.IndexOf(gameObj, 0);

            RemoveTargetGameObj(index);
        }
    }

    void RemoveTargetGameObj(int index)
    {
        if (index < 0 || index >= targetGameObjList.Count)
        {
            return;
        }

        // The entry is null when GetQTE returned null for this object.
        if (targetQTE[index] != null)
        {
            targetQTE[index].Quit();
        }

        targetQTE.RemoveAt(index);
        targetGameObjList.RemoveAt(index);
    }

    public override bool Update()
    {
        // Returns false once there is no source role, or when there are no targets and no
        // follow-up running.
        if (m_SourceRole == null)
        {
            return false;
        }

        //未找到可选目标&无子QTE
        if (targetGameObjList.Count == 0 && theOnlyQTE == null)
        {
            return false;
        }

        #region 按目标角色存在计数
        if (targetGameObjList.Count > 0)
        {
            for (int i = targetGameObjList.Count - 1; i >= 0; i--)
            {
                // GameObject == null is also true for destroyed Unity objects, so destroyed
                // targets are dropped here along with their per-target QTE.
                if (targetGameObjList[i] == null)
                {
                    RemoveTargetGameObj(i);
                }
            }
        }
        #endregion

        #region 子QTE阶段，不响应任何按键
        if (theOnlyQTE != null)
        {
            if (!theOnlyQTE.Update())
            {
                theOnlyQTE = null;
            }
        }
        else //当前无子QTE，检查是否已经无可选目标
        {
            // Quit clears the source role, so the next Update returns false.
            if (targetGameObjList.Count == 0)
            {
                Quit();
            }
        }
        #endregion

        if (targetGameObjList.Count > 0)
        {
            #region 按键检测
            if (qteButton != null && theOnlyQTE == null)
            {
                if (qteButton.CheckInput())
                {
                    // Each rule narrows the previous result, and once nothing is left the rest are
                    // skipped. For example, with five targets, a first rule leaving two and a
                    // second leaving none gives no selection.
                    GameObject[] validArray = targetGameObjList.ToArray();

                    //执行多条过滤规则
                    if (selectRule.Count > 0)
                    {
                        for (int i = 0; i < selectRule.Count; i++)
                        {
                            if (validArray.Length > 0)
                            {
                                validArray = selectRule[i].Evaluate(validArray, m_SourceRole);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    GameObject selectOne = null;

                    // The priority rule only runs to pick among two or more survivors; with no
                    // rule the first survivor in list order wins.
                    if (priorityRule != null)
                    {
                        if (validArray.Length > 1)
                        {
                            selectOne = this.priorityRule.Evaluate(validArray, m_SourceRole);
                        }
                        else if (validArray.Length == 1)
                        {
                            selectOne = validArray[0];
                        }
                    }
                    else if (validArray.Length > 0)
                    {
                        selectOne = validArray[0];
                    }

                    if (selectOne != null)
                    {
                        //开始下一个QTE，并且从枚举列表中移除
                        StartNextQTE(m_iNextQteID, m_SourceRole, selectOne);
                    }
                }
            }
            #endregion

            #region 每帧更新目标角色序列
            // Backwards so removals keep unvisited indices valid; a null entry is never updated or
            // removed here.
            for (int i = targetQTE.Count - 1; i >= 0; i--)
            {
                QTEBase qte = targetQTE[i];

                if (qte != null && !qte.Update())
                {
                    targetGameObjList.RemoveAt(i);
                    targetQTE.RemoveAt(i);
                }
            }
            #endregion
        }

        return true;
    }

    /// <summary>
    /// Only when the follow-up QTE exists is the chosen target taken out of the lists (quitting its
    /// per-target QTE) and handed to it. Otherwise the target stays and theOnlyQTE is left null.
    /// </summary>
    void StartNextQTE(int id, Role source, GameObject target)
    {
        theOnlyQTE = Singleton<QTEManager>.GetInstance().GetQTE(id);

        if (theOnlyQTE != null)
        {
            this.RemoveTargetGameObj(target);
            theOnlyQTE.Init(source, target);
        }
    }

    /// <summary>
    /// Quits every per-target QTE and the follow-up, then forgets the source, so a later Init picks
    /// a new source and button.
    /// </summary>
    public override void Quit()
    {
        if (targetQTE.Count > 0)
        {
            foreach (var qte in targetQTE)
            {
                if (qte != null)
                {
                    qte.Quit();
                }
            }
        }

        if (theOnlyQTE != null)
        {
            theOnlyQTE.Quit();
            theOnlyQTE = null;
        }

        m_SourceRole = null;

        targetGameObjList.Clear();
        targetQTE.Clear();
    }
}


public class QTEGameObjSingle : QTEAutoStage
{
    public QTEGameObjSingle() { }

    public QTEGameObjSingle(QTEGameObjSingle qte)
        : base(qte)
    {

    }

    public GameObject m_cGameObj { get; private set; }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    /// <summary>
    /// Returns false when the object is null or destroyed; Quit is only called on the stage-end
    /// path.
    /// </summary>
    public override bool Update()
    {
        if (m_cGameObj == null)
        {
            //如果角色对象在内存里已被销毁，则不能再继续使用，否则会产生引用null对象而报错
            return false;
        }

        if (!UpdateStage())
        {
            Quit();
            return false;
        }

        return true;
    }

    public override QTEBase Clone()
    {
        QTEGameObjSingle qte = new QTEGameObjSingle(this);
        return qte;
    }

    public override void Quit()
    {
        QuitStage();
        // With the object cleared, later Update calls return false at once.
        m_cGameObj = null;
    }

    /// <summary>
    /// A non-null object is required; each call restarts from the first stage.
    /// </summary>
    public override bool Init(GameObject targetGameObj)
    {
        if (targetGameObj == null)
        {
            return false;
        }

        //每次初始化播放都清理列表

        m_cGameObj = targetGameObj;

        Init();

        return true;
    }

    //获取播放对象
    public override GameObject GetSourceGameObj()
    {
        return m_cGameObj;
    }

    /// <summary>
    /// Uses m_cGameObj directly, so it is only valid between Init and Quit.
    /// </summary>
    public override Transform GetSourceTrans()
    {
        return m_cGameObj.transform;
    }
}
