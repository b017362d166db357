/// <summary>
/// Draws a line between two of m_PointA, m_PointB and this object's transform, moving the transform
/// between the points to grow or retract the line. Each command places the transform at a start
/// point and builds a StageBevTranTwoPoint that moves its position between the A and B positions.
/// Update steps that movement each frame, redraws the line from the fixed end to the moving
/// transform, and fires the matching End actions once the movement reports done. Reset must run
/// first, because it prepares the LineRenderer and material that UpdateRender uses.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/特效/锁链(两点)")]
[UnityEngine.RequireComponent(typeof(UnityEngine.LineRenderer))]
public class StageEffectSuolian : StageState {
	
	public UnityEngine.Transform m_PointA;
	public UnityEngine.Transform m_PointB;
		
	public StageGateTriggerArgsCombine[] OnShowLockA;	//显示
	public StageGateTriggerArgsCombine[] OnShowLockAEnd;	//显示完成
	
	public StageGateTriggerArgsCombine[] OnHideLockA;		//隐藏
	public StageGateTriggerArgsCombine[] OnHideLockAEnd;	//隐藏完成
	
	
	public StageGateTriggerArgsCombine[] OnShowLockB;	//显示
	public StageGateTriggerArgsCombine[] OnShowLockBEnd;	//显示完成
	
	public StageGateTriggerArgsCombine[] OnHideLockB;		//隐藏
	public StageGateTriggerArgsCombine[] OnHideLockBEnd;	//隐藏完成
	
	UnityEngine.LineRenderer m_Render;	
	public UnityEngine.Material m_Materail;
	
	public float ShowLocakATime = 1f;
	public float HideLocakATime = 1f;
	
	public float ShowLocakBTime = 1f;
	public float HideLocakBTime = 1f;
	
	public float m_WidthA = 1f;
	public float m_WidthB = 1f;
	public UnityEngine.Color m_ColorA = UnityEngine.Color.white;
	public UnityEngine.Color m_ColorB = UnityEngine.Color.white;
	
	public float m_UnitLength = 1f;
	public string m_TileTextureName = "_MainTex";
	
	public float m_OrgScaleX = 1;
	public float m_OrgScaleY = 1;
	
	
	/// <summary>
	/// The A commands draw from m_PointA to the moving transform, and the B commands draw from the
	/// moving transform to m_PointB.
	/// </summary>
	public const int StateShowLockA = 0;		//显示对象到A点
	public const int StateHideLockA = 1;		//隐藏对象到A点
	public const int StateShowLockB = 2;		//显示对象到A点
	public const int StateHideLockB = 3;		//隐藏对象到A点
	
	StageBevTranTwoPoint	m_BevTwoPoint;
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/特效/");	
	}
	
	public override string GetTitle ()
	{
		return "锁链(两点)";
	}
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();
		list.Add("显示(锁住A)", StateShowLockA);
		list.Add("隐藏(锁住A)", StateHideLockA);
		list.Add("显示(锁住B)", StateShowLockB);
		list.Add("隐藏(锁住B)", StateHideLockB);
		return list;
	}
	
	public override void Reset ()
	{
		base.Reset();			
		
		m_Render = GetComponent<UnityEngine.LineRenderer>();
		if(m_Render == null) m_Render = gameObject.AddComponent<UnityEngine.LineRenderer>();
		
		// World space is required because UpdateRender feeds the vertices from world positions.
		m_Render.useWorldSpace = true;
		
		// Width and color run from the first vertex (m_WidthA, m_ColorA) to the second (m_WidthB,
		// m_ColorB).
		m_Render.SetWidth(m_WidthA,m_WidthB);
		m_Render.SetColors(m_ColorA,m_ColorB);
		
		m_Render.SetVertexCount(2);
		
		// Without an assigned material, one is made from the Particles/Additive shader. The next
		// line then copies it, so texture-scale changes in UpdateRender affect only this instance,
		// not a shared asset.
		if(m_Materail == null) m_Materail = new UnityEngine.Material(UnityEngine.Shader.Find("Particles/Additive"));
		m_Materail = new UnityEngine.Material(m_Materail);		
		m_Render.material = m_Materail;
	}
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;
		
		// A command matching the current state is ignored without a warning, but still returns
		// true.
		if(args.State == StateShowLockA && m_State != StateShowLockA)
		{
			// Show A starts the transform at A with MoveType.AtoB. Hide A starts it at B with
			// BtoA.
			Singleton<StageManagerRot>.GetInstance().SetPos(transform,false,m_PointA.position);
			
			m_BevTwoPoint = new StageBevTranTwoPoint(transform,false
				,StageBevTranTwoPoint.MoveType.AtoB,StageBevTranTwoPoint.TranType.Pos
					,ShowLocakATime,HideLocakATime,m_PointA.position
					,UnityEngine.Vector3.zero,m_PointB.position,UnityEngine.Vector3.zero,0f);
			
			m_State = StateShowLockA;
			StageExParam.ExParam(OnShowLockA);
		}
		else if(args.State == StateHideLockA  && m_State != StateHideLockA)
		{
			Singleton<StageManagerRot>.GetInstance().SetPos(transform,false,m_PointB.position);
			
			m_BevTwoPoint = new StageBevTranTwoPoint(transform,false
				,StageBevTranTwoPoint.MoveType.BtoA,StageBevTranTwoPoint.TranType.Pos
					,ShowLocakATime,HideLocakATime,m_PointA.position
					,UnityEngine.Vector3.zero,m_PointB.position,UnityEngine.Vector3.zero,0f);
			
			m_State = StateHideLockA;
			StageExParam.ExParam(OnHideLockA);
		}
		else if(args.State == StateShowLockB && m_State != StateShowLockB)
		{
			// Show B starts at B with BtoA, and Hide B starts at A with AtoB. Both B commands use
			// the B durations.
			Singleton<StageManagerRot>.GetInstance().SetPos(transform,false,m_PointB.position);
			
			m_BevTwoPoint = new StageBevTranTwoPoint(transform,false
				,StageBevTranTwoPoint.MoveType.BtoA,StageBevTranTwoPoint.TranType.Pos
					,ShowLocakBTime,HideLocakBTime,m_PointA.position
					,UnityEngine.Vector3.zero,m_PointB.position,UnityEngine.Vector3.zero,0f);
			
			m_State = StateShowLockB;
			StageExParam.ExParam(OnShowLockB);
		}
		else if(args.State == StateHideLockB  && m_State != StateHideLockB)
		{
			Singleton<StageManagerRot>.GetInstance().SetPos(transform,false,m_PointA.position);
			
			m_BevTwoPoint = new StageBevTranTwoPoint(transform,false
				,StageBevTranTwoPoint.MoveType.AtoB,StageBevTranTwoPoint.TranType.Pos
					,ShowLocakBTime,HideLocakBTime,m_PointA.position
					,UnityEngine.Vector3.zero,m_PointB.position,UnityEngine.Vector3.zero,0f);		
			
			m_State = StateHideLockB;
			StageExParam.ExParam(OnHideLockB);
		}
		
		return true;
	}
	
	public void Update()
	{
		if(m_State == StateShowLockA)
		{
			if(m_BevTwoPoint != null)
			{
				// A false return means the movement is done. Clearing m_BevTwoPoint makes the End
				// actions fire only once, and later frames take the else branch and draw the full
				// A–B line.
				if(m_BevTwoPoint.Update() == false)
				{
					m_BevTwoPoint = null;
					
					StageExParam.ExParam(OnShowLockAEnd);
				}		
				UpdateRender(m_PointA,transform);
			}
			else
			{
				UpdateRender(m_PointA,m_PointB);
			}
		}
		
		// Hide states have no else branch, so after the movement ends the line is no longer
		// updated and keeps its last drawn positions.
		if(m_State == StateHideLockA)
		{
			if(m_BevTwoPoint != null)
			{
				if(m_BevTwoPoint.Update() == false)
				{
					m_BevTwoPoint = null;
					
					UpdateRender(m_PointA,transform);
					
					StageExParam.ExParam(OnHideLockAEnd);
				}
				UpdateRender(m_PointA,transform);
				
			}
		}
		
		if(m_State == StateShowLockB)
		{
			if(m_BevTwoPoint != null)
			{
				if(m_BevTwoPoint.Update() == false)
				{
					m_BevTwoPoint = null;
						
					StageExParam.ExParam(OnShowLockBEnd);
				}
				
				UpdateRender(transform,m_PointB);					
			}
			else
			{
				UpdateRender(m_PointA,m_PointB);
			}
		}
		
		// Same pattern as Hide A, but with the line anchored at m_PointB.
		if(m_State == StateHideLockB)
		{
			if(m_BevTwoPoint != null)
			{
				if(m_BevTwoPoint.Update() == false)
				{			
					m_BevTwoPoint = null;
					
					UpdateRender(transform,m_PointB);
					
					StageExParam.ExParam(OnHideLockBEnd);
				}
				
				UpdateRender(transform,m_PointB);
			}
		}
	}
	
	private void UpdateRender(UnityEngine.Transform a, UnityEngine.Transform b)
	{
		float length = UnityEngine.Vector3.Distance(a.position, b.position); //拿到两点的距离
		float unit = length / m_UnitLength;//拿到当前距离是多少单位
		
		unit = 1.0f;
		
		// Tiling is written to this component's material copy, on the texture property named by
		// m_TileTextureName.
		m_Materail.SetTextureScale(m_TileTextureName, new UnityEngine.Vector2(m_OrgScaleX * unit, m_OrgScaleY)); //为拿到shader上的参数											
		// Vertex 0 is a and vertex 1 is b, so the A width and color sit at the a end.
		m_Render.SetPosition(0,a.position);
		m_Render.SetPosition(1,b.position);
	}
}
