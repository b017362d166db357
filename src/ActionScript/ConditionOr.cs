/*
 * An OR over child conditions. The first child that evaluates true ends the loop with true, so
 * later children are not evaluated. A node with no children counts as true.
 */
using System.Collections.Generic;
using System.IO;
namespace ActionScript
{

    public class ConditionOr : ScriptNode
    {
        public ConditionOr()
        {
            Type = 5;
        }

        public override bool Evaluate()
        {
            if (Child.Count == 0) return true;

            foreach (ScriptNode node in Child)
            {
                if (node.Evaluate()) return true;
            }

            return false;
        }

        public override void WritData(TextWriter writer)
        {
            List<string> list = new List<string>();
            list.Add(Type.ToString());
            // The header line holds Type and the child count, and base.WritData continues the
            // output after it.
            list.Add(Child.Count.ToString());

            writer.WriteLine(Function.CombineString(list));

            base.WritData(writer);
        }
    }

}
