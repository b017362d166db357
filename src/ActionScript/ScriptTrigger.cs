/*
 * A trigger node with an id and a name, whose children are ScriptHandle nodes. It reads and writes
 * itself as one text line of id, name and child count, followed by each handle's own lines.
 * Evaluate runs every handle.
 */
using System.Collections.Generic;
using System.IO;
namespace ActionScript
{
    public class ScriptTrigger : ScriptNode
    {

        public ScriptTrigger()
        {
            // A new trigger starts with one handle, and ReadData clears it before reading.
            AddChild(new ScriptHandle());
            Type = 0;
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public override bool Evaluate()
        {
            // Child results are ignored, so the trigger always reports true.
            foreach (ScriptNode n in child)
            {
                n.Evaluate();
            }

            return true;
        }

        public override void ReadData(TextReader reader)
        {
            Child.Clear();

            string trigger_info = reader.ReadLine();

            string[] info = Function.SplitString(trigger_info);

            int index = 0;
            ID = int.Parse(info[index++]);
            Name = info[index++];

            // The count says how many handle blocks follow in the reader. A line ending in 2 makes
            // two ScriptHandle.ReadData calls, and 0 leaves the trigger with no children.
            int count = int.Parse(info[index++]);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ScriptHandle handle = new ScriptHandle();
                    handle.ReadData(reader);
                    this.AddChild(handle);
                }
            }
        }

        public override void WritData(TextWriter writer)
        {
            List<string> list = new List<string>();

            list.Add(ID.ToString());
            list.Add(Name);
            // ReadData relies on this count, so it must match the number of handle blocks written
            // after it.
            list.Add(child.Count.ToString());

            writer.WriteLine(Function.CombineString(list));

            for (int i = 0; i < child.Count; i++)
            {
                child[i].WritData(writer);
            }
        }
    }
}
