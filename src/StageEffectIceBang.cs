/// <summary>
/// Breaks a set of rigidbody pieces loose and can later put them back. Reset records each piece's
/// parent, world position and rotation, and makes it kinematic. The activate command unparents the
/// pieces and enables physics, either under gravity alone or with an explosion push. It also
/// schedules the pieces to be deactivated 2.5 seconds later through a TimeOutManager. The reset
/// command cancels that timer and restores every piece from the recorded arrays, so Reset must have
/// run first.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/特效/冰碎")]
public class StageEffectIceBang : StageState {
	
	public enum ExpType
	{
		Gravity,		//重力
		Explosion,		//爆炸力
	}
	
	public StageGateTriggerArgsCombine[] OnActive;
	public StageGateTriggerArgsCombine[] OnReset;
	
	public UnityEngine.Rigidbody[] m_Targets;
	
	UnityEngine.Vector3[] m_OrgPos;
	UnityEngine.Quaternion[] m_OrgRot;
	UnityEngine.Transform[] m_Parent;
	
	public ExpType	m_ExpType;
	public float m_ExplosionForce = 10f;
    public UnityEngine.Vector3 m_ExplosionPos = UnityEngine.Vector3.zero;
    public float m_ExplosionRadius = 1f;
    public float m_ExplosionUpModifier;

    public const int StateActive = 0;
    public const int StateReset = 1;

	private bool m_IsPushOut = true;
	TimeOutManager m_TimeOutManager;
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/特效/");	
	}
	
	public override string GetTitle ()
	{
		return "冰碎";
	}
	
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();
		
		list.Add("激活", StateActive);
		list.Add("重置", StateReset);
		return list;
	}
	
	public override void Reset ()
	{
		base.Reset();
		
		// These arrays are sized to m_Targets and share its indices; the reset command reads them
		// back by the same index.
		m_OrgPos = new UnityEngine.Vector3[m_Targets.Length];
		m_OrgRot = new UnityEngine.Quaternion[m_Targets.Length];
		m_Parent = new UnityEngine.Transform[m_Targets.Length];
		
		for(int i = 0; i < m_Targets.Length; i++)
		{
			m_Parent[i] = m_Targets[i].transform.parent;			
			m_OrgPos[i] = m_Targets[i].position;
			m_OrgRot[i] = m_Targets[i].rotation;
			m_Targets[i].isKinematic = true;				
		}
	}
	
	[UnityEngine.ContextMenu("FixPosition")]
	public void FixPosition()
	{
		// Copies this object's world position into m_ExplosionPos, which the explosion and its
		// gizmo use as a world-space point.
		m_ExplosionPos = transform.position;
	}
	
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;
		
		if(args.State == StateActive)
		{
			m_State = StateActive;
			
			if(m_IsPushOut)
			{
				foreach(var i in m_Targets)
				{			
					// Unparenting lets the pieces fall in world space, independent of any movement
					// of their former parent.
					i.transform.parent = null;
				}				
				
				// The previous timer's object is destroyed before a new one is created, so only
				// the newest 2.5 second hide remains pending.
				if(m_TimeOutManager != null)
				{
					UnityEngine.Object.Destroy(m_TimeOutManager.gameObject);
				}
				
                m_TimeOutManager = TimeOutManager.SetTimeOut(transform, 2.5f, () =>
                {
                    foreach (var j in m_Targets)
				    {
					    j.gameObject.SetActive(false);
				    }
                });
				
			}
			
			if(m_ExpType == ExpType.Gravity)
			{
				foreach(var i in m_Targets)
				{			
					i.isKinematic = false;
				}
			}
			else if(m_ExpType == ExpType.Explosion)
			{
				foreach(var i in m_Targets)
				{
					i.isKinematic = false;	
					
					// AddExplosionForce pushes a piece only if it lies within m_ExplosionRadius of
					// m_ExplosionPos. Pieces outside the sphere just fall under gravity.
					i.AddExplosionForce(m_ExplosionForce,m_ExplosionPos,m_ExplosionRadius,m_ExplosionUpModifier);
				}
			}
			
			StageExParam.ExParam(OnActive);
		}
		else if(args.State == StateReset)
		{	
			m_State = StateReset;

			if(m_TimeOutManager != null)
			{
				UnityEngine.Object.Destroy(m_TimeOutManager.gameObject);
			}
			
			// Each piece is reactivated, made kinematic again and reparented before its pose is
			// restored, so the stored world position and rotation are the final values.
			for(int i = 0; i < m_Targets.Length; i++)
			{
				m_Targets[i].gameObject.SetActive(true);
				
				var  scr = m_Targets[i];
				
				scr.isKinematic = true;
				scr.transform.parent = m_Parent[i];
				scr.position = m_OrgPos[i];
				scr.rotation = m_OrgRot[i];
			}	
			
			StageExParam.ExParam(OnReset);
		}
		
		return true;
	}
	
	void OnDrawGizmos()
	{
		UnityEngine.Gizmos.color = UnityEngine.Color.red;
		// Draws the explosion sphere in world space so the radius can be checked in the editor.
		UnityEngine.Gizmos.DrawWireSphere(m_ExplosionPos,m_ExplosionRadius);
	}
	
}
