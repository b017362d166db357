/*
 * Defines the base Action type, whose virtual members all do nothing by default, plus two
 * subclasses that each add an id field. Concrete behaviour comes only from overrides. The manager,
 * the factory and the event code call these members through the base type.
 */
using UnityUtility;
using System.Collections.Generic;

/// <summary>
/// 场景中的动作
/// </summary>
public class Action
{
    public Action()
    {
    }

    /// <summary>
    /// The arguments are accepted but not stored here.
    /// </summary>
    public Action(short action_type, short run_type, int id)
    {
    }

    /// <summary>
    /// 执行动作
    /// </summary>
    public virtual void Do()
    {
    }
    public virtual void Do(ActionEventStageGate stageArgs)
    {
    }

    /// <summary>
    /// Returning true keeps the action in UpdateAction's list, and an override returns false to
    /// have it removed.
    /// </summary>
    public virtual bool Update()
    {
        return true;
    }

    public virtual void Write(CSerializer cs)
    {
    }

    public virtual void Read(CSerializer cs)
    {
    }

    public virtual void TextRead(List<string> infoList, ref int index)
    {
    }

    public virtual void Quit()
    {
    }

    public virtual void SetActor(ActionEventArgs arg)
    {
    }

    public virtual void SetData(object[] data)
    {

    }

    public virtual void SetValue(string[] value)
    {

    }
}

/// <summary>
/// 操作场景对象
/// </summary>
public class ActorAction : Action
{
    protected int m_iActorId;

    public ActorAction()
    {
    }
    public ActorAction(short action_type, short run_type, int id)
        : base(action_type, run_type, id)
    {
    }
    public override void Do()
    {
    }
}

public class GUIAction : Action
{
    protected int m_iEntityID;

    public GUIAction()
    {

    }

    public GUIAction(short action_type, short run_type, int id)
        : base(action_type, run_type, id)
    {
    }
}
