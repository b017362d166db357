/*
 * Tests a single condition. The (type code, text) parameters are converted with
 * Function.ConvertParam and passed with conditionID to ConditionFunction.ConditionAnalyse, whose
 * result is returned. WritData writes Type, the condition id, the pair count and the pairs on one
 * line.
 */
using System.Collections.Generic;
using System.IO;
namespace ActionScript
{

    public class ConditionOne : ScriptNode
    {
        public int conditionID;

        public KeyValuePair<int, string>[] param = new KeyValuePair<int, string>[0];

        public ConditionOne()
        {
            Type = 3;
        }

        public override bool Evaluate()
        {

            // With no parameters the condition counts as false, and ConditionAnalyse is not
            // called.
            if (param.Length == 0)
            {
                return false;
            }
            object[] objParam = new object[param.Length];

            for (int i = 0; i < param.Length; i++)
            {
                // Converted values go to ConditionAnalyse as they come, without a null check.
                objParam[i] = Function.ConvertParam((VALUE_TYPE)param[i].Key, param[i].Value);
            }
            if(ConditionFunction.ConditionAnalyse(conditionID, objParam))
            {
                return true;
            }
            return false;
        }

        public override void WritData(TextWriter writer)
        {
            List<string> list = new List<string>();
            // Type comes first on the line, whereas the container nodes write only a count.
            list.Add(Type.ToString());
            list.Add(conditionID.ToString());
            list.Add(param.Length.ToString());
            for (int i = 0; i < param.Length; i++)
            {
                list.Add(param[i].Key.ToString());
                list.Add(param[i].Value);
            }
            writer.WriteLine(Function.CombineString(list));
        }
    }

}
