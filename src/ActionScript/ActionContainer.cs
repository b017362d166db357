/*
 * Groups action nodes. Evaluate runs every child in order regardless of their results and reports
 * true. WritData writes the child count on its own line, followed by each child's data.
 */
using System.IO;
namespace ActionScript
{
    public class ActionContainer : ScriptNode
    {
        public ActionContainer()
        {
            Type = 7;
        }

        public override bool Evaluate()
        {
            foreach (ScriptNode node in child)
            {
                node.Evaluate();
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
