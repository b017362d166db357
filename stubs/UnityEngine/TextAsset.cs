// Stand-in for UnityEngine.TextAsset: the contents of a text or binary file loaded by Resources.Load.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		string m_Text;

		public TextAsset() { }

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			m_Bytes = Encoding.UTF8.GetBytes(m_Text);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes ?? new byte[0];
		}

		public string text
		{
			get
			{
				if (m_Text == null)
				{
					int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
					m_Text = Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
				}
				return m_Text;
			}
		}

		public byte[] bytes { get { return m_Bytes; } }

		public override string ToString() { return text; }
	}
}
