/*
 * Base for scene-script nodes. It holds a numeric id and a node type, both settable after
 * construction, and offers empty virtual Process and SetDynamic hooks for subclasses to override.
 * Because the constructor is protected, only subclasses can create nodes.
 */
using System.Security.Cryptography;

public class ScriptNodeBase
{
    protected uint _id;
    protected SCRIPT_NODE_TYPE _scriptNodeType;
    protected ScriptNodeBase(uint id, SCRIPT_NODE_TYPE nodeType)
    {
        this._id = id;
        this._scriptNodeType = nodeType;
    }

    public uint ID
    {
        get { return _id; }
        set { _id = value; }
    }

    public SCRIPT_NODE_TYPE NodeType
    {
        get { return _scriptNodeType; }
        set { _scriptNodeType = value; }
    }

    public virtual void Process()
    {
    }

    /// <summary>
    /// 动态模型寻找数据分发
    /// </summary>
    public virtual void SetDynamic(Role role)
    {
    }


}
