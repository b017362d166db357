/*
 * A node that runs a script by id through GameData.Instance.ScrMan. Its parameters are stored as
 * (type code, text) pairs, and each is converted with Function.ConvertParam before the call.
 * WritData writes the id, the pair count and then each pair, all on one line.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace ActionScript
{

    public class ScriptAction : ScriptNode
    {
        public int scriptId = 0;

        public KeyValuePair<int, string>[] param = new KeyValuePair<int, string>[0];

        public ScriptAction()
        {
            Type = 2;
        }

        public override bool Evaluate()
        {
            // Without a GameData instance nothing runs and the result is false.
            if (GameData.Instance == null)
            {
                return false;
            }
            // A null or empty parameter array calls the overload without arguments.
            if (param == null || param.Length == 0)
            {
                GameData.Instance.ScrMan.Exec(scriptId);
                return true;
            }

            object[] objParam = new object[param.Length];

            for (int i = 0; i < param.Length; i++)
            {
                objParam[i] = Function.ConvertParam((VALUE_TYPE)param[i].Key, param[i].Value);

                // If any parameter fails to convert, the script is not called and Evaluate returns
                // false. With three pairs whose second converts to null, conversion stops after
                // the second.
                if (objParam[i] == null)
                {
                    Debug.Log("5..................................");
                    return false;
                }
            }
            GameData.Instance.ScrMan.Exec(scriptId, objParam);
            return true;
        }

        public override void WritData(TextWriter writer)
        {
            List<string> list = new List<string>();

            list.Add(scriptId.ToString());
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
