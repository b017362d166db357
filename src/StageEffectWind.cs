/// <summary>
/// Turns a trigger volume into a wind zone that, once activated, alternates between blowing for
/// m_WindTime seconds and resting for m_WaitTime seconds. Characters whose layer is in the mask are
/// added to m_Controllers on entry and removed on exit. While blowing, Update moves each of their
/// CharacterControllers along this object's forward axis at m_WindSpeed. Particle systems under
/// m_Effect and a looping attached sound start and stop with each phase. Awake builds the sound
/// behaviour that PlayEffect and StopEffect drive, and Reset prepares the trigger collider and the
/// particle list.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/特效/风区")]
public class StageEffectWind : StageState {
	
	StageBevAfterAWhile m_BevAfterAWhile;
	
	public StageGateTriggerArgsCombine[] OnActive;
	public StageGateTriggerArgsCombine[] OnDisactive;
	
	public const int StateActive = 0;
	
	public const int StateDisactive = 1;
	
	public float m_WindTime = 4f;
	public float m_WaitTime = 3f;
	public UnityEngine.LayerMask layer;
	public float m_WindSpeed = 7.5f;
	
	public UnityEngine.GameObject 	m_Effect;
	
	
	public int				m_AudioWindIDA= 200007;
			
	bool 	m_IsWork = false;//当前是否有风
	
	UnityEngine.ParticleSystem[] m_Particles;
	
	StageBevAudioAttach		m_BevAudioWind;
		
	System.Collections.Generic.List<UnityEngine.CharacterController> m_Controllers = new System.Collections.Generic.List<UnityEngine.CharacterController>();
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/特效/");	
	}
	
	public override string GetTitle ()
	{
		return "风区";
	}
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();		
		list.Add("激活", StateActive);
		return list;
	}
	
	protected override void Awake ()
	{
		// The looping sound follows this transform and is audible up to 100 units away. It is
		// built here because StopEffect and PlayEffect call it whenever particles were found.
		StageBevAudioAttach.tagStageAudio audSetting = new StageBevAudioAttach.tagStageAudio();
		audSetting.m_Loop = true;
		audSetting.m_SoundId = m_AudioWindIDA;		
		audSetting.m_Target = transform;
		audSetting.m_MaxDistance = 100f;		
		
		m_BevAudioWind = new StageBevAudioAttach(audSetting);
		
		base.Awake ();
	}
	
	public override void Reset ()
	{
		base.Reset();
		
		// A BoxCollider is added if none exists. It is set as a trigger so characters pass through
		// and raise OnTriggerEnter and OnTriggerExit.
		if(collider == null) 
		{
			var box = gameObject.AddComponent<UnityEngine.BoxCollider>();
		}
		collider.isTrigger = true;
		
		if(rigidbody != null)
		{
			// Gravity is turned off so an attached rigidbody does not make the zone fall.
			rigidbody.useGravity = false;
		}
		
		if(m_Effect == null) m_Effect = gameObject;
		
		if(m_Effect != null)
		{
			m_Particles = m_Effect.GetComponentsInChildren<UnityEngine.ParticleSystem>();
		}			
		
		StopEffect();
	}
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;
		
		if(args.State == StateActive)
		{
			m_State = StateActive;
			m_IsWork = true;
			// Activation starts straight in a blowing phase of m_WindTime seconds.
			m_BevAfterAWhile = new StageBevAfterAWhile(m_WindTime,null,StageBevAfterAWhile.BevType.Start);
			PlayEffect();
			
			StageExParam.ExParam(OnActive);
		}
		else if(args.State == StateDisactive)
		{
			m_State = StateDisactive;
			m_BevAfterAWhile = null;	
			StopEffect();
			
			StageExParam.ExParam(OnDisactive);
		}
		return true;
	}
	
	void Update()
	{
		if(m_State == StateActive && m_BevAfterAWhile != null)
		{
			// When a phase timer ends, the opposite phase starts. With WindTime 4 and WaitTime 3,
			// wind blows for 0–4 s, rests for 4–7 s and blows again for 7–11 s, a 7 second cycle.
			if(m_BevAfterAWhile.Update() == false)
			{
				if(m_IsWork)
				{
					m_BevAfterAWhile = new StageBevAfterAWhile(m_WaitTime,null,StageBevAfterAWhile.BevType.Start);
					StopEffect();					
				}
				else
				{
					m_BevAfterAWhile = new StageBevAfterAWhile(m_WindTime,null,StageBevAfterAWhile.BevType.Start);
					PlayEffect();
				}
				
				// The flag flips after the next phase is chosen, so it reflects the phase just
				// started.
				m_IsWork = m_IsWork == false;
			}
			
			if(m_IsWork == true)
			{
				// The list is rebuilt without controllers whose objects were destroyed. This
				// pruning happens only while the wind blows.
				var reserve = new System.Collections.Generic.List<UnityEngine.CharacterController>();
				
				foreach(var i in m_Controllers)
				{
					if(i != null)
					{
						// At speed 7.5 and a 0.02 s frame, each controller moves 0.15 units along
						// forward.
						i.Move(transform.forward * m_WindSpeed * GameTime.deltaTime);
						
						reserve.Add(i);
					}
				}
				
				m_Controllers = new System.Collections.Generic.List<UnityEngine.CharacterController>(reserve);
			}
		}
	}
	
	
	void StopEffect()
	{
		// With no particle systems found, this returns before touching the sound, so audio neither
		// stops nor starts.
		if(m_Particles == null || m_Particles.Length == 0) return;
		
		foreach(var i in m_Particles)
		{
			i.Stop();
		}
		
		m_BevAudioWind.ChangeBev(StageBevAudioAttach.BevType.Stop);
	}
	
	void PlayEffect()
	{
		if(m_Particles == null || m_Particles.Length == 0) return;
		
		foreach(var i in m_Particles)
		{
			i.Play();
		}
		
		m_BevAudioWind.ChangeBev(StageBevAudioAttach.BevType.Play);
	}
	
	void OnTriggerEnter(UnityEngine.Collider other)
	{
		// The collider's layer is tested as one bit of the mask. Layer 8, for example, tests bit
		// value 256.
		if((layer.value & (1 << other.gameObject.layer)) == 0) return;
		
		var role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
		if(role != null)
		{
			m_Controllers.Add(role.roleGameObject.RoleController);			
		}
	}
	
	void OnTriggerExit(UnityEngine.Collider other)
	{
		// The same mask test is applied on exit, so only controllers that could have been added
		// are removed.
		if((layer.value & (1 << other.gameObject.layer)) == 0) return;
		
		var role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
		if(role != null)
		{
			m_Controllers.Remove(role.roleGameObject.RoleController);
			
		}
	}
	
	void OnDrawGizmos() 
	{ 
		UnityEngine.Gizmos.color = UnityEngine.Color.blue;
		
		// These seven points outline an arrow in the up–forward plane, tip at D1, showing which
		// way the wind pushes.
		UnityEngine.Vector3 A1 = transform.up * 0.25f + transform.position - transform.forward * 0.5f;
		UnityEngine.Vector3 B1 = A1 + transform.forward * 0.75f;
		UnityEngine.Vector3 C1 = B1 + transform.up * 0.25f;
		UnityEngine.Vector3 D1 = transform.forward * 0.5f + transform.position;
		UnityEngine.Vector3 E1 = C1 - transform.up;
		UnityEngine.Vector3 F1 = B1 - transform.up * 0.5f;
		UnityEngine.Vector3 G1 = A1 - transform.up * 0.5f;
		
		UnityEngine.Gizmos.matrix.SetTRS(UnityEngine.Vector3.zero,UnityEngine.Quaternion.identity,transform.localScale);
		UnityEngine.Gizmos.DrawLine(A1,B1);
		UnityEngine.Gizmos.DrawLine(B1,C1);
		UnityEngine.Gizmos.DrawLine(C1,D1);
		UnityEngine.Gizmos.DrawLine(D1,E1);
		UnityEngine.Gizmos.DrawLine(E1,F1);
		UnityEngine.Gizmos.DrawLine(F1,G1);
		UnityEngine.Gizmos.DrawLine(G1,A1);
	}
	
}
