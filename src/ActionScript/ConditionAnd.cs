/*
 * An AND over child conditions, where a node with no children counts as true. WritData writes a
 * line with Type and the child count, then hands on to base.WritData.
 */
using System.Collections.Generic;
using System.IO;
namespace ActionScript
{

    public class ConditionAnd : ScriptNode
    {
        public ConditionAnd()
        {
            Type = 4;
        }

        public override bool Evaluate()
        {
            if (Child.Count == 0) return true;

            foreach (ScriptNode node in Child)
            {
                // The first false result returns at once. With children true, false, true, the
                // third is never evaluated.
                if (!node.Evaluate()) return false;
            }

            return true;
        }

        public override void ReadData(TextReader reader)
        {
        }

        public override void WritData(TextWriter writer)
        {
            List<string> list = new List<string>();
            list.Add(Type.ToString());
            list.Add(Child.Count.ToString());

            writer.WriteLine(Function.CombineString(list));

            base.WritData(writer);
        }
    }

}
