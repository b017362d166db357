/*
 * Groups conditions under AND rules. Children are evaluated in order, and the first false returns
 * false. With no children the loop does not run and the result is true. WritData writes the child
 * count alone on a line, then each child.
 */
using System.IO;
namespace ActionScript
{
    public class ConditionContainer : ScriptNode
    {

        public ConditionContainer()
        {
            Type = 6;
        }

        public override bool Evaluate()
        {
            foreach (ScriptNode node in child)
            {
                if (!node.Evaluate()) return false;
            }

            return true;
        }

        public override void WritData(TextWriter writer)
        {
            writer.WriteLine(Child.Count.ToString());
            foreach (ScriptNode n in child)
            {
                n.WritData(writer);
            }
        }
    }
}
