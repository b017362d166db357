/*
 * The key prompt of a QTE input step: it stays at an offset from its target each frame and goes
 * away with the target.
 */
using UnityEngine;

public class QTEIcon : MonoBehaviour
{
	private Transform m_Target;
	private Vector3 m_Offset;

	public void SetQTEIcon(Transform target, Vector3 offset)
	{
		m_Target = target;
		m_Offset = offset;
		Follow();
	}

	private void LateUpdate()
	{
		if (m_Target == null)
		{
			Destroy(gameObject);
			return;
		}
		Follow();
	}

	private void Follow()
	{
		if (m_Target != null)
		{
			transform.position = m_Target.position + m_Offset;
		}
	}
}
