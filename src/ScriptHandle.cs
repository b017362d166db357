/*
 * One handle of a script trigger: when its conditions hold, its actions run. It holds two
 * children, a ConditionContainer and an ActionContainer, and reads and writes them as text:
 *   condition block: a line with the condition count, then each condition; a condition line
 *     starts with its type: 3 (one test) "3 conditionID pairCount type value ...", 4/5/8 (and, or,
 *     not) "T childCount" followed by its child conditions;
 *   action block: a line with the action count, then one line per ScriptAction
 *     "scriptId pairCount type value ...".
 * Tokens on a line are separated as ActionScript.Function.SplitString expects.
 */
using System.Collections.Generic;
using System.IO;
using ActionScript;

public class ScriptHandle : ScriptNode
{
    public ConditionContainer Conditions;
    public ActionContainer Actions;

    public ScriptHandle()
    {
        Type = (int)NODE_TYPE.HANDLE;
        Conditions = new ConditionContainer();
        Actions = new ActionContainer();
        AddChild(Conditions);
        AddChild(Actions);
    }

    /// <summary>
    /// Runs the actions when the conditions hold; returns whether they held.
    /// </summary>
    public override bool Evaluate()
    {
        if (!Conditions.Evaluate())
        {
            return false;
        }
        Actions.Evaluate();
        return true;
    }

    public override void ReadData(TextReader reader)
    {
        Conditions.Child.Clear();
        Actions.Child.Clear();

        int count = ReadCount(reader);
        for (int i = 0; i < count; i++)
        {
            Conditions.AddChild(ReadCondition(reader));
        }

        count = ReadCount(reader);
        for (int i = 0; i < count; i++)
        {
            Actions.AddChild(ReadAction(reader));
        }
    }

    public override void WritData(TextWriter writer)
    {
        Conditions.WritData(writer);
        Actions.WritData(writer);
    }

    static int ReadCount(TextReader reader)
    {
        string line = reader.ReadLine();
        if (string.IsNullOrEmpty(line))
        {
            return 0;
        }
        return int.Parse(Function.SplitString(line)[0]);
    }

    static ScriptNode ReadCondition(TextReader reader)
    {
        string[] info = Function.SplitString(reader.ReadLine());
        int index = 0;
        int type = int.Parse(info[index++]);
        switch ((NODE_TYPE)type)
        {
            case NODE_TYPE.CONDITION:
                {
                    ConditionOne one = new ConditionOne();
                    one.conditionID = int.Parse(info[index++]);
                    one.param = ReadParam(info, ref index);
                    return one;
                }
            case NODE_TYPE.CONDITION_AND:
            case NODE_TYPE.CONDITION_OR:
            case NODE_TYPE.CONDITION_NOT:
                {
                    ScriptNode node;
                    if (type == (int)NODE_TYPE.CONDITION_AND)
                        node = new ConditionAnd();
                    else if (type == (int)NODE_TYPE.CONDITION_OR)
                        node = new ConditionOr();
                    else
                        node = new ConditionNot();
                    int count = int.Parse(info[index++]);
                    for (int i = 0; i < count; i++)
                    {
                        node.AddChild(ReadCondition(reader));
                    }
                    return node;
                }
        }
        throw new InvalidDataException("unknown condition node type " + type);
    }

    static ScriptNode ReadAction(TextReader reader)
    {
        string[] info = Function.SplitString(reader.ReadLine());
        int index = 0;
        ScriptAction action = new ScriptAction();
        action.scriptId = int.Parse(info[index++]);
        action.param = ReadParam(info, ref index);
        return action;
    }

    static KeyValuePair<int, string>[] ReadParam(string[] info, ref int index)
    {
        int count = int.Parse(info[index++]);
        KeyValuePair<int, string>[] param = new KeyValuePair<int, string>[count];
        for (int i = 0; i < count; i++)
        {
            int key = int.Parse(info[index++]);
            param[i] = new KeyValuePair<int, string>(key, info[index++]);
        }
        return param;
    }
}
