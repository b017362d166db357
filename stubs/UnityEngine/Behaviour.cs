// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.m_Live) return;
				if (value) EngineHost.ActivateComponent(this);
				else EngineHost.DeactivateComponent(this);
			}
		}
	}
}
