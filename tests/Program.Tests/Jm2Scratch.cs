using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class Jm2Scratch
    {
        static void D(StringBuilder sb, Transform t, string ind)
        {
            if (!t.gameObject.activeSelf) return;
            SpriteText st = t.GetComponent<SpriteText>();
            sb.AppendLine(ind + t.name + (st != null ? " '" + st.Text + "'" : ""));
            for (int i = 0; i < t.childCount; i++) D(sb, t.GetChild(i), ind + "  ");
        }
        [Fact]
        public void Explore()
        {
            Game.Start(3);
            PlayerUIManager.pauseIsHide = false; PlayerUIManager._bDis = false; PlayerUIManager._sCurName = string.Empty;
            EngineHost.Exceptions.Clear(); var err = new StringWriter(); System.Console.SetError(err); var outw = new StringWriter(); System.Console.SetOut(outw);
            Assert.True(GameData.Instance.ItemMan.CreateItem(1020001, 1, ItemOwner.ITO_HEROFOLDER));
            Assert.True(GameData.Instance.ItemMan.CreateItem(1010001, 1, ItemOwner.ITO_HEROFOLDER));
            Input.PressKey(KeyCode.C); Game.Frames(2);
            StringBuilder sb = new StringBuilder();
            GameObject go = GameObject.Find("UICam/EquipPlane(Clone)");
            if (go != null) D(sb, go.transform, "");
            EquipPlane ep = Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>();
            sb.AppendLine("folder " + Player.Instance.ItemFolder.FolderData().Count + " fabao " + ep.m_mapItemInfo_Fabao.Count + " yizhuo " + ep.m_mapItemInfo_Yizhuo.Count + " active " + (Singleton<EZGUIManager>.GetInstance().GetActiveGUI(1)));
            var f = typeof(EquipPlane).GetField("m_mapUITypeNode", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance);
            var dn = (System.Collections.IDictionary)f.GetValue(ep); sb.AppendLine("typenodes " + dn.Count);
            foreach (System.Collections.DictionaryEntry kv in dn) { var g=(GameObject)kv.Value; sb.AppendLine(" node " + g.name + " active " + g.activeInHierarchy + " parent " + (g.transform.parent==null?"-":g.transform.parent.name)); }
            sb.AppendLine("ERR:" + err.ToString()); sb.AppendLine("OUT:" + outw.ToString());
            foreach (var e in EngineHost.Exceptions) sb.AppendLine(e.ToString());
            File.WriteAllText("/tmp/jm2.txt", sb.ToString());
        }
    }
}
