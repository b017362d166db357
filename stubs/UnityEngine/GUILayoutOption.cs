// Stand-in for UnityEngine.GUILayoutOption: a size rule for a GUILayout control, held only.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string m_Kind;
		internal readonly object m_Value;

		internal GUILayoutOption(string kind, object value)
		{
			m_Kind = kind;
			m_Value = value;
		}
	}
}
