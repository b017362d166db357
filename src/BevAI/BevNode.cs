/*
 * Defines the base behaviour-tree node and three simple node kinds built on it. Each node keeps a
 * child list filled by AddChildNode, a BevNodeType and a description, and on success records
 * GameTime.time in lastTrueTime. Evaluate is the per-tick entry point: the base returns true,
 * BevNodeAlways runs every child and always succeeds, and BevNodeDecorator succeeds only when no
 * child returns true. ReadData, WriteData and CopyDataFromNode let subclasses load parameters from
 * a string array or a binary stream and clone them; the base versions read and write nothing, and
 * the copy takes only type and Dis.
 */
using System.IO;
using System.Collections.Generic;

namespace BevAI
{
    public class BevNode
    {
        public string Dis;
        protected BevNode parentNode;

        public BevNodeType type;
        /// <summary>
        /// 最近一次执行成功的时间
        /// </summary>
        public float lastTrueTime;
        /// <summary>
        /// Children are evaluated in list order, so insertion order through AddChildNode sets
        /// evaluation order.
        /// </summary>
        public List<BevNode> childNodeList = new List<BevNode>();

        /// <summary>
        /// 依次顺序执行每个节点，子节点的条件会在子节点执行时进行判定
        /// 父节点的执行不做条件判断了
        /// </summary>
        public virtual bool Evaluate(BevNodeInputParam input)
        {
            return true;
        }
        public virtual bool ReadData(string[] param, ref int idx)
        {
            return true;
        }

        public virtual void CopyDataFromNode(BevNode node)
        {
            type = node.type;
            // string.Copy throws ArgumentNullException on a null string, so the source node must
            // have Dis set before it is copied.
            Dis = string.Copy(node.Dis);
        }
        public virtual bool ReadData(ref BinaryReader br)
        {
            return true;
        }

        public virtual bool WriteData(ref BinaryWriter bw)
        {
            return true;
        }
        /// <summary>
        /// null表示这个节点不可以设定名称
        /// 
        /// ? 表示这个节点
        /// 当前条件设置，或者不能满足要求
        /// 或者找不到可以执行的子节点
        /// 
        /// 真名表示这个节点当前被执行
        /// </summary>
        /// <returns></returns>
        public virtual string GetDebugStr()
        {
            return null;
        }

        public BevNode AddChildNode(BevNode childNode)
        {
            childNodeList.Add(childNode);
            // Returns the child rather than this node, so a caller can go on configuring the child
            // it just added.
            return childNode;
        }

    }

    /// <summary>
    /// 行为节点，一般用于比较重要的节点
    /// </summary>
    public class BevNodeAction : BevNode//一个行为
    {

    }

    public class BevNodeAlways : BevNode
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            for (int i = 0; i < childNodeList.Count; i++)
            {
                // The child's result is ignored; every child runs on every tick.
                childNodeList[i].Evaluate(input);
                lastTrueTime = GameTime.time;
            }
            lastTrueTime = GameTime.time;
            return true;
        }
    }
    /// <summary>
    /// 条件节点，一般用作本节点的条件
    /// </summary>
    public class BevNodeCondition : BevNode//一个条件节点
    {

    }
    //装饰器节点//应为条件判断为假或者没有真子节点,那么就会执行本节点的装饰器循环
    public class BevNodeDecorator : BevNode
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            for (int i = 0; i < childNodeList.Count; i++)
            {
                // Stops at the first child that returns true, so later children are not evaluated.
                // For children [false, true, x], x never runs and the node returns false.
                if (childNodeList[i].Evaluate(input))
                {
                    return false;
                }
            }
            // Reached only when every child returned false; an empty child list also lands here
            // and succeeds.
            lastTrueTime = GameTime.time;
            return true;
        }
    }
}
