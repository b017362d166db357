/*
 * Base node of the action-script tree (namespace ActionScript): triggers hold handles, a handle
 * holds a condition container and an action container, conditions combine with and/or/not.
 * Type is the node kind (ActionScript.NODE_TYPE). Evaluate runs the node; WritData writes the
 * children in order (containers write their own header line first); ReadData reads a node back
 * from the same text (the handle parses the nodes below it).
 */
using System.Collections.Generic;
using System.IO;

public class ScriptNode
{
    public int Type;

    public List<ScriptNode> child = new List<ScriptNode>();

    public List<ScriptNode> Child
    {
        get { return child; }
    }

    public void AddChild(ScriptNode node)
    {
        if (node != null)
        {
            child.Add(node);
        }
    }

    public virtual bool Evaluate()
    {
        return true;
    }

    public virtual void ReadData(TextReader reader)
    {
    }

    public virtual void WritData(TextWriter writer)
    {
        for (int i = 0; i < child.Count; i++)
        {
            child[i].WritData(writer);
        }
    }
}
