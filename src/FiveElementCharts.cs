/*
 * Draws a five-element pentagon chart as two meshes: a fixed outer pentagon for the maxima and an
 * inner pentagon whose corners move toward the outer ones as each element's value approaches its
 * maximum. BuildCharts must run first; it records the parent, the camera rotation and the built
 * flag, and every ratio update returns early until that flag is set. SetElement, SetElementMax,
 * SetData and FillElements store values in dictionaries keyed by element. UpdateElementRatio turns
 * each pair into a ratio and moves one inner vertex. It then redraws the inner outline and
 * rewrites that corner's percentage label. Both chart objects are moved to the EZGUI tag and
 * layer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FiveElementCharts : MonoBehaviour
{
	/// <summary>
	/// Corner spans of the outer pentagon in local units, fed to GetFiveStarVetx; the inner
	/// pentagon starts at half of each.
	/// </summary>
	public float m_fAreaY = 2.0f;
	public float m_fAreaX = 2.0f;
	public float m_fAreaBotX = 1.0f;
	public Transform m_ParentTrans = null;
	public GameObject m_FiveObject = null;
	public GameObject m_MaxFiveObject = null;
	public Mesh m_MaxMesh = null;
	public Mesh m_Mesh = null;
	/// <summary>
	/// Inner-pentagon corners at their initial half size, stored in element order so (int)type
	/// indexes them; CheckLimitVal uses them as lower bounds.
	/// </summary>
	private Vector3[] m_vMinVal = new Vector3[5];
	/// <summary>
	/// Per-element maximum, current value and clamped ratio; the ratio map is rewritten by
	/// UpdateElementRatio and read back for labels.
	/// </summary>
	private Dictionary<FiveElementType, float> mapMaxElement = new Dictionary<FiveElementType, float>();

	private Dictionary<FiveElementType, float> mapElementVal = new Dictionary<FiveElementType, float>();

	private Dictionary<FiveElementType, float> mapElementRatio = new Dictionary<FiveElementType, float>();

	private Dictionary<FiveElementType, float> mapElementBaseRatio = new Dictionary<FiveElementType, float>();

	/// <summary>
	/// Multiplier applied to every value/max ratio before it is clamped to 1.
	/// </summary>
	private float fRateVal = 1.0f;

	/// <summary>
	/// Child object names holding each label, indexed by (int)type in the same order as the display
	/// strings below.
	/// </summary>
	string[] strFiveElement = { "ChartsMetai", "ChartsWood", "ChartsWater", "ChartsFire", "ChartsEarth" };
	string[] strFiveStr = { "金", "木", "水", "火", "土" };

	/// <summary>
	/// Camera rotation captured in BuildCharts and copied onto every chart and line object.
	/// </summary>
	private Quaternion stTowardsOr;

	private bool bIsBuilded = false;

	private Material m_LineMat = null;

	void OnDestroy()
	{
		if ( null != m_LineMat )
		{
			Destroy( m_LineMat );
		}
	}

	// Use this for initialization
	void Start ()
    {
        // Ten entries, read by SetData as five (value, max) pairs; 50 over 100 gives a 0.5 ratio
        // for each element.
        List<float> list = new List<float>();
        for(int i = 0; i < 5; i++)
        {
            list.Add(50.0f);
            list.Add(100.0f);
        }
        SetData(list);
	}

	public void SetData( List<float> lstElement )
	{
		if ( null == lstElement || 0 >= lstElement.Count )
		{
			return;
		}

 		FiveElementType[] arrType = { FiveElementType.FET_METAI, FiveElementType.FET_WOOD, FiveElementType.FET_WATER, FiveElementType.FET_FIRE, FiveElementType.FET_EARTH };

 		// The loop index steps two entries per pass, once in the header and once mid-body, while
 		// nIndex steps one element per pass.
 		int nIndex = 0;
		for ( int i = 0; i <= lstElement.Count; ++i )
		{
			if ( nIndex >= arrType.Length )
			{
				break;
			}
	
			SetElement( arrType[nIndex], lstElement[i] );
			i++;
			SetElementMax( arrType[nIndex], lstElement[i] );
			nIndex ++;
		}

		// This assigns the same dictionary object, not a copy, so later ratio changes also show
		// through mapElementBaseRatio.
		mapElementBaseRatio = mapElementRatio;
	}

 	// Update is called once per frame
    void Update()
    {
        if (!bIsBuilded)
        {
            return;
        }

		if ( !IsShow() )
		{
			return;
		}
    }

	public void BuildCharts( Transform parent, string strObjName )
	{
		if ( bIsBuilded )
		{
			return;
		}

		if ( null == parent )
		{
			return;
		}

		// The parent is kept because SetRatioText later looks up label children under it.
		m_ParentTrans = parent;
		// Requires an object tagged UICam to exist when this runs.
		stTowardsOr = GameObject.FindWithTag( "UICam" ).transform.localRotation;
		if( parent.FindChild( "FiveStarPrefab" ) )
		{
			if( parent.FindChild( "FiveStarPrefab" ).gameObject != null )
			{
				m_FiveObject = parent.FindChild( "FiveStarPrefab" ).gameObject;
			}
		}
		BuildMaxCharts( parent, strObjName );
		BuildNowCharts( parent, strObjName );
		BuilDappendage();
		// Setting the flag enables every later ratio update; a second call returns at the top and
		// keeps the first parent.
		bIsBuilded = true;
	}

	void BuildMaxCharts( Transform parent, string strObjName )
	{
		m_MaxFiveObject = parent.FindChild( "FiveCharts" ).gameObject;
		if ( null == m_MaxFiveObject )
		{
			Logger.LogWarning( "No Found Object as FiveCharts!" );
			return;
		}

		MeshFilter filter = m_MaxFiveObject.GetComponent<MeshFilter>();
		if ( null == filter )
		{
			return;
		}

		m_MaxMesh = filter.mesh;
		// The mesh is cleared before new vertices are set so that old triangle indices cannot
		// refer past the new vertex count.
		m_MaxMesh.Clear();
		m_MaxMesh.name = "FiveElemMax";

		Vector2[] uvs = new Vector2[5];

		// Three triangles over vertices 0 top, 1 left, 2 bottom-left, 3 bottom-right, 4 right
		// cover the whole pentagon with the bottom-right corner shared by all three.
		int[] triangles = new int[9] { 1, 0, 3, 
			3, 0, 4, 
			2, 1, 3 };

		Vector3[] normals = new Vector3[5] { new Vector3( 0, 0, 1 ), 
			new Vector3( 0, 1, 0 ),
			new Vector3( 0, 0, 1 ),
			new Vector3( 0, 1, 0 ),
			new Vector3( 0, 0, 1 ) };

		// Arguments are positional, so m_fAreaY fills the first parameter (vertical span) and
		// m_fAreaX the second (horizontal span).
		m_MaxMesh.vertices = GetFiveStarVetx( m_fAreaY, m_fAreaX, m_fAreaBotX );
		m_MaxMesh.uv = uvs;
		m_MaxMesh.triangles = triangles;
		m_MaxMesh.normals = normals;

		//优化显示
		MeshRenderer renderer = m_MaxFiveObject.GetComponent<MeshRenderer>();
		Material[] mats = new Material[2];
		Material mat = new Material( Shader.Find( "Transparent/Diffuse" ) );
		Color color = MakeColorValToFloat( 232, 238, 247, 255 );
		mat.SetColor( "_Color", color );
		mats[0] = mat;
		mats[0].color = color;
		renderer.materials = mats;

		m_MaxFiveObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		m_MaxFiveObject.gameObject.transform.localRotation = stTowardsOr;
		m_MaxMesh.RecalculateNormals();
		ModifyTagAndLayer( m_MaxFiveObject.transform, "EZGUI", "EZGUI" );
	}

	void BuildNowCharts( Transform parent, string strObjName )
	{
		m_FiveObject = parent.FindChild( "FiveChartsGo" ).gameObject;
		if ( null == m_FiveObject )
		{
			return;
		}

		MeshFilter filter = m_FiveObject.GetComponent<MeshFilter>();
		if ( null == filter )
		{
			return;
		}

		m_Mesh = filter.mesh;
		m_Mesh.Clear();
		m_Mesh.name = "FiveElem";

		Vector2[] uvs = new Vector2[5];

		int[] triangles = new int[9] { 1, 0, 3, 
			3, 0, 4, 
			2, 1, 3 };

		Vector3[] normals = new Vector3[5] { new Vector3( 0, 0, 1 ), 
			new Vector3( 0, 1, 0 ),
			new Vector3( 0, 0, 1 ),
			new Vector3( 0, 1, 0 ),
			new Vector3( 0, 0, 1 ) };

		// The inner pentagon starts at half size, so with the default spans its top corner sits at
		// y = 1 against the outer y = 2.
		m_Mesh.vertices = GetFiveStarVetx( m_fAreaY * 0.5f, m_fAreaX * 0.5f, m_fAreaBotX * 0.5f);

		// Maps element order (metal, wood, water, fire, earth) to vertex index (top, left, right,
		// bottom-left, bottom-right), the same table GetFiveElementPosition uses.
		int[] nOrder = {0, 1, 4, 2, 3};
		for( int i = 0; i <= 4; i ++ )
		{
			m_vMinVal[i] = m_Mesh.vertices[nOrder[i]];
		}

		m_Mesh.uv = uvs;
		m_Mesh.triangles = triangles;
		m_Mesh.normals = normals;

		//优化显示
		MeshRenderer renderer = m_FiveObject.GetComponent<MeshRenderer>();
		Material[] mats = new Material[2];
		Material mat = new Material( Shader.Find( "Transparent/Diffuse" ) );
		Color color = MakeColorValToFloat( 173, 193, 219, 255 );
		mat.SetColor( "_Color", color );
		mats[0] = mat;
		mats[0].color = color;
		mats[1] = mat;
		mats[1].color = color;
		renderer.materials = mats;
		m_FiveObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		m_Mesh.RecalculateNormals();

		Vector3 vPos = m_MaxFiveObject.transform.position;
		// The inner chart is placed at the outer chart's world position shifted a little along z,
		// so the two meshes do not share one depth.
		vPos = new Vector3( m_MaxFiveObject.transform.position.x, m_MaxFiveObject.transform.position.y, m_MaxFiveObject.transform.position.z + 0.0373075f );
		m_FiveObject.transform.position = vPos;
		m_FiveObject.gameObject.transform.localRotation = stTowardsOr;

		ModifyTagAndLayer( m_FiveObject.transform, "EZGUI", "EZGUI" );
	}

	void BuilDappendage()
	{
		LineRenderer linRender = m_MaxFiveObject.GetComponent<LineRenderer>();

		linRender.transform.position = m_MaxFiveObject.gameObject.transform.position;
		linRender.material = new Material(Shader.Find("Transparent/Diffuse") );
		linRender.material.color = MakeColorValToFloat( 255, 255, 255, 255 );
		linRender.material.SetColor( "_Color", linRender.material.color );
		linRender.name = "Line_";
		linRender.SetWidth( 0.1f, 0.1f);
		linRender.useWorldSpace = false;
      
		// Each corner is followed by the local origin, so the single line strip runs corner,
		// centre, corner, centre and draws five spokes.
		Vector3[] pos = { GetFiveElementPosition( FiveElementType.FET_FIRE, true ), new Vector3( 0, 0, 0 ), 
							GetFiveElementPosition( FiveElementType.FET_WOOD, true ), new Vector3( 0, 0, 0 ), 
							GetFiveElementPosition( FiveElementType.FET_METAI, true ), new Vector3( 0, 0, 0 ),
							GetFiveElementPosition( FiveElementType.FET_WATER, true ), new Vector3( 0, 0, 0 ),
							GetFiveElementPosition( FiveElementType.FET_EARTH , true), new Vector3( 0, 0, 0 )};
		linRender.SetVertexCount(pos.Length );

		for( int i = 0; i < pos.Length; i ++ )
		{
			Vector3 vPos = new Vector3( pos[i].x, pos[i].y, pos[i].z );
			linRender.SetPosition(i, vPos );
		}

		linRender.transform.localRotation = stTowardsOr;
		ModifyTagAndLayer( m_MaxFiveObject.transform, "EZGUI", "EZGUI" );

		// The loop assumes the element values run without gaps from metal to earth so that ++
		// visits each once.
		for( FiveElementType type = FiveElementType.FET_METAI; type <= FiveElementType.FET_EARTH; ++ type )
		{
			SetRatioText( type, GetElementRatio( type ) );
		}
	}

	public void UpdateFiveLine()
	{
		LineRenderer linRender = m_FiveObject.GetComponent<LineRenderer>();

		linRender.transform.position = m_FiveObject.transform.position;
		if ( null == m_LineMat )
		{
			m_LineMat = new Material(Shader.Find("Transparent/Diffuse") );
			m_LineMat.color = MakeColorValToFloat( 155, 155, 255, 255 );
			m_LineMat.SetColor( "_Color", m_LineMat.color );
		}
		linRender.sharedMaterial = m_LineMat;
		linRender.name = "Line_S";
		linRender.SetWidth( 0.1f, 0.1f);
		linRender.useWorldSpace = false;
		
		// Fire is repeated at the end so the strip closes back on its first point and traces the
		// full inner outline.
		Vector3[] pos = { 	GetFiveElementPosition( FiveElementType.FET_FIRE, false ), 
							GetFiveElementPosition( FiveElementType.FET_WOOD, false ), 
							GetFiveElementPosition( FiveElementType.FET_METAI, false ),
							GetFiveElementPosition( FiveElementType.FET_WATER, false ),
							GetFiveElementPosition( FiveElementType.FET_EARTH , false),
							GetFiveElementPosition( FiveElementType.FET_FIRE, false)};
		linRender.SetVertexCount(pos.Length );

		for( int i = 0; i < pos.Length; i ++ )
		{
			// Every outline point is shifted by -0.05 on z so the line sits off the inner mesh's
			// plane.
			Vector3 vPos = new Vector3( pos[i].x, pos[i].y, pos[i].z - 0.05f );
			linRender.SetPosition(i, vPos );
		}
		
		linRender.transform.localRotation = stTowardsOr;
		ModifyTagAndLayer( m_FiveObject.transform, "EZGUI", "EZGUI" );
	}

	public void Show( bool bIsShow )
	{
		if( null != m_MaxFiveObject )
		{
			m_MaxFiveObject.SetActiveRecursively( bIsShow );
			m_MaxFiveObject.renderer.enabled = bIsShow;
		}

		if ( null != m_FiveObject )
		{
			// The inner object is toggled only when its state differs, while the outer one is
			// always re-set along with its renderer.
			if ( m_FiveObject.active != bIsShow )
			{
				m_FiveObject.SetActiveRecursively( bIsShow );
			}
		}
	}

	public bool IsShow()
	{
		if ( null == m_FiveObject )
		{
			return false;
		}
		return m_FiveObject.active;
	}

	public void SetfRate( float fVal )
	{
		// The new rate only takes effect on the next UpdateElementRatio call for each element.
		fRateVal = fVal;
	}

	/// <summary>
    /// 设置五行属性
    /// </summary>
    /// <param name="type"> 五行属性类型 </param>
	/// <param name="val"> 五行属性值 </param>
	public void SetElement( FiveElementType type, float val )
	{
		if ( mapElementVal.ContainsKey( type ) )
		{
			// An unchanged value returns before the ratio update, so repeated equal calls do no
			// mesh work.
			if ( mapElementVal[type] == val )
			{
				return;
			}

			mapElementVal[type] = val;
		}
		else
		{
			mapElementVal.Add( type, val );
		}

		UpdateElementRatio( type );
	}

	public void SetRatioText( FiveElementType type, float fVal )
	{
		LineRenderer linRender = m_MaxFiveObject.GetComponent<LineRenderer>();
		if ( null == linRender )
		{
			return;
		}

		Vector3 vPos = new Vector3(0, 0, 0);
		float fX = 0.0f;
		float fY = 0.0f;
		// The outer chart's LineRenderer transform is the anchor, so labels follow the outer
		// chart's world position.
		SpriteText txt = m_ParentTrans.FindChild( strFiveElement[(int)type] ).GetComponent<SpriteText>();
		if ( null == txt )
		{
			return;
		}

		txt.Text = strFiveStr[(int)type];
		fX = 0.0f;
		fY = 0.0f;
		// Approximate label width, e.g. characterSize 1, spacing 0 and a one-character label give
		// (1 + 0 + 0.2) × 1 = 1.2.
		float fWide = ( txt.characterSize + txt.characterSpacing + 0.2f ) * txt.text.Length;
		float fHigh = txt.characterSize * 0.75f;
		// Each branch places the anchor near its corner of the outer chart, then pushes the label
		// outward by its width or height so the text does not overlap the corner.
		if ( FiveElementType.FET_METAI == type )
		{
			fY = fHigh; 
			vPos.x = linRender.transform.position.x;
			vPos.y = linRender.transform.position.y + m_fAreaY;
			vPos.z = linRender.transform.position.z;
		}
		else if ( FiveElementType.FET_WOOD == type )
		{
			fX = (-fWide);
			vPos.x = linRender.transform.position.x - m_fAreaX * 0.65f;
			vPos.y = linRender.transform.position.y;
			vPos.z = linRender.transform.position.z;
		}
		else if ( FiveElementType.FET_WATER == type )
		{
			fX = (fWide);
			vPos.x = linRender.transform.position.x + m_fAreaX * 0.65f;
			vPos.y = linRender.transform.position.y;
			vPos.z = linRender.transform.position.z;
		}
		else if ( FiveElementType.FET_FIRE == type )
		{
			fX = (-fWide);
			fY = (-fHigh);
			vPos.x = linRender.transform.position.x - m_fAreaBotX * 0.15f;
			vPos.y = linRender.transform.position.y - m_fAreaY;
			vPos.z = linRender.transform.position.z;
		}
		else if ( FiveElementType.FET_EARTH == type )
		{
			fX = fWide;
			fY = -fHigh;
			vPos.x = linRender.transform.position.x + m_fAreaBotX * 0.15f;
			vPos.y = linRender.transform.position.y - m_fAreaY;
			vPos.z = linRender.transform.position.z;
		}
		
		txt.gameObject.transform.position = new Vector3( vPos.x + fX, vPos.y + fY, vPos.z );
		// The ratio becomes a whole percent rounded away from zero, e.g. 0.125 → 12.5 → 13, giving
		// a label such as 金(13%).
		int nVal = (int)Math.Round( fVal * 100.0f, MidpointRounding.AwayFromZero );
		txt.Text = strFiveStr[(int)type] + "("+nVal+"%)";
		txt.maxWidth = ( txt.Text.Length + 2 );
	}

	/// <summary>
    /// 设置五行属性
    /// </summary>
    /// <param name="type"> 五行属性类型 </param>
	/// <param name="val"> 五行属性值 </param>
	public void SetElementMax( FiveElementType type, float val )
	{
		if ( mapMaxElement.ContainsKey( type ) )
		{
			// As in SetElement, an equal value returns early and no ratio update happens.
			if ( mapMaxElement[type] == val )
			{
				return;
			}

			mapMaxElement[type] = Math.Abs( val );
		}
		else
		{
			mapMaxElement.Add( type, val );
		}

		UpdateElementRatio( type );
	}

	// <summary>
	// / 填充数据
	// / </summary>
	public void FillElements( bool bIsMax, float metai, float wood, float water, float fire, float earth )
	{
		if ( !bIsBuilded )
		{
			return;
		}
		// Only one set of numbers is written per call; the value set and the maximum set are
		// filled by separate calls.
		if ( bIsMax )
		{
			SetElementMax( FiveElementType.FET_METAI, metai );
			SetElementMax( FiveElementType.FET_WOOD, wood );
			SetElementMax( FiveElementType.FET_WATER, water );
			SetElementMax( FiveElementType.FET_FIRE, fire );
			SetElementMax( FiveElementType.FET_EARTH, earth );
		}
		else
		{
			SetElement( FiveElementType.FET_METAI, metai );
			SetElement( FiveElementType.FET_WOOD, wood );
			SetElement( FiveElementType.FET_WATER, water );
			SetElement( FiveElementType.FET_FIRE, fire );
			SetElement( FiveElementType.FET_EARTH, earth );
		}

		// The per-element updates above already ran; this pass recomputes all five once both maps
		// are complete.
		UpdateFiveElementsRatio();
	}

    /// <summary>
    /// 获取五行元素内具体值
    /// </summary>
    /// <param name="type"> 五行属性类型 </param>
    /// <returns></returns>
	public float GetElement( FiveElementType type )
	{
		return ( mapElementVal.ContainsKey( type ) ? mapElementVal[type] : 0.0f );
	}

	/// <summary>
	/// 获取五行元素内具体值
	/// </summary>
	/// <param name="type"> 五行属性类型 </param>
	/// <returns></returns>
	public float GetElementMax( FiveElementType type )
	{
		return ( mapMaxElement.ContainsKey( type ) ? mapMaxElement[type] : 0.0f );
	}

	/// <summary>
	/// 查询五行元素内比例
	/// </summary>
	/// <param name="type"> 五行属性类型 </param>
	/// <returns></returns>
	public float GetElementRatio( FiveElementType type )
	{
		return ( mapElementRatio.ContainsKey( type ) ? mapElementRatio[type] : 0.0f );
	}

    /// <summary>
    /// 更新五行元素比例
    /// </summary>
    /// <param name="type"> 五行属性类型 </param>
	public void UpdateElementRatio( FiveElementType type )
	{
        if (!bIsBuilded)
        {
            return;
        }

		if ( !mapElementVal.ContainsKey( type ) )
		{
			return;
		}

		if ( !mapMaxElement.ContainsKey( type) )
		{
			return;
		}

        if (null == m_Mesh)
        {
            return;
        }

        // Example: value 50, max 100, rate 1 gives 0.5; value 150 gives 1.5, clamped to 1 below.
        float fVal = mapElementVal[type] / mapMaxElement[type] * fRateVal;// 取得具体的比例值
        if (!mapElementRatio.ContainsKey(type))
        {
            mapElementRatio.Add(type, fVal);
        }
        else
        {
            mapElementRatio[type] = fVal;
        }

        if (mapElementRatio[type] > 1.0f)
        {
            mapElementRatio[type] = 1.0f;
        }

        // A ratio below zero leaves that vertex, the outline and the label as they were.
        if (mapElementRatio[type] < 0.0f)
		{
			return;
		}

		// The outer corner gives the target; the inner vertex becomes that corner scaled by the
		// ratio toward the origin.
		Vector3 vMaxPos = GetFiveElementPosition( type, true );
		int nPos = 0;
		if ( FiveElementType.FET_METAI == type )
		{
			nPos = 0;
		}
		else if ( FiveElementType.FET_WOOD == type )
		{
			nPos = 1;
		}
		else if ( FiveElementType.FET_WATER == type )
		{
			nPos = 4;
		}
		else if ( FiveElementType.FET_FIRE == type )
		{
			nPos = 2;
		}
		else if ( FiveElementType.FET_EARTH == type )
		{
			nPos = 3;
		}
		
		// Mesh.vertices returns a copy, so the array is edited as a list and assigned back as a
		// whole.
		List<Vector3> lstMesh = new List<Vector3>(m_Mesh.vertices);

		Vector3 vMesh;
		vMesh = new Vector3();
		vMesh = m_Mesh.vertices[nPos];	
		// Top corner moves only in y and side corners only in x, keeping their other coordinate;
		// bottom corners scale both, e.g. ratio 0.5 on (−1, −2) gives (−0.5, −1).
		if ( FiveElementType.FET_METAI == type )
		{
			vMesh.y = vMaxPos.y * mapElementRatio[type];
		}
		else if ( FiveElementType.FET_WOOD == type )
		{
			vMesh.x = vMaxPos.x * mapElementRatio[type];
 		}
		else if ( FiveElementType.FET_WATER == type )
		{
 			vMesh.x = vMaxPos.x * mapElementRatio[type];
 		}
		else if ( FiveElementType.FET_FIRE == type )
		{
			vMesh.x = vMaxPos.x * mapElementRatio[type];
			vMesh.y = vMaxPos.y * mapElementRatio[type];
 		}
		else if ( FiveElementType.FET_EARTH == type )
		{
				
			vMesh.x = vMaxPos.x * mapElementRatio[type];
			vMesh.y = vMaxPos.y * mapElementRatio[type];
 		}

		lstMesh[nPos] = vMesh;
		m_Mesh.vertices = lstMesh.ToArray();
		m_Mesh.RecalculateNormals();
		// The outline and label are redrawn after every single-vertex change, so they always match
		// the mesh.
		UpdateFiveLine();
		SetRatioText( type, GetElementRatio( type ) );
	}

    /// <summary>
    /// 更新五行比例
    /// </summary>
	public void UpdateFiveElementsRatio()
	{
        if (!bIsBuilded)
        {
            return;
        }

		// All five values and all five maxima must be present, otherwise nothing is updated.
		if ( mapElementVal.Count != mapMaxElement.Count )
		{
			return;
		}
		
        if (mapElementVal.Count!= 5 )
		{
			return;
		}

		for ( FiveElementType type = FiveElementType.FET_METAI; type <= FiveElementType.FET_EARTH; ++type )
		{
			UpdateElementRatio( type );
		}
	}

	public Color MakeColorValToFloat( float r, float g, float b, float a )
	{
		// Converts 0–255 channels to 0–1, e.g. 232 → about 0.91.
		return new Color( r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f );
	}

	/// <summary>
	/// Applies the tag and layer to the root and then, recursively, to every descendant; the tag
	/// name must be defined in the project or Unity rejects the assignment.
	/// </summary>
	public static void ModifyTagAndLayer( Transform root, string strTagName, string strLayName )
	{
		if ( root != null )
		{
			if ( strTagName != null )
			{
				root.transform.tag = strTagName;
			}

			if ( strLayName != null )
			{
				root.transform.gameObject.layer = LayerMask.NameToLayer( strLayName );
			}
		}

		foreach ( Transform child in root )
		{
			if ( child != null )
			{
				ModifyTagAndLayer( child, strTagName, strLayName );
			}
		}
	}

    /// <summary>
    /// 生成五角形顶点
    /// </summary>
    /// <param name="fAreaY"> 纵向半径 </param>
    /// <param name="fAreaX"> 横向半径 </param>
    /// <param name="fAreaBotX"> 底边半宽 </param>
    /// <returns></returns>
	public Vector3[] GetFiveStarVetx( float fAreaY, float fAreaX, float fAreaBotX )
	{
		// Vertex order is top, left, bottom-left, bottom-right, right; the triangle and nOrder
		// tables depend on this order.
		return new Vector3[] { new Vector3( 0, fAreaY, 0 ),
			new Vector3( -fAreaX, 0, 0 ),
			new Vector3( -fAreaBotX, -fAreaY, 0 ),
			new Vector3( fAreaBotX, -fAreaY, 0 ),
			new Vector3( fAreaX, 0, 0 ) };
	}

	public Vector3 GetFiveElementPosition( FiveElementType type, bool bIsMax )
	{
		int[] nOrder = {0, 1, 4, 2, 3};
		// With bIsMax true the outer mesh must already be built; otherwise the inner mesh is read.
		return bIsMax ? m_MaxMesh.vertices[nOrder[(int)type]] : m_Mesh.vertices[nOrder[(int)type]];
	}

	public Vector3 GetFiveElementMinPosition( FiveElementType type )
	{
		return m_vMinVal[(int)type];
	}

	/// <summary>
	/// Clamps a signed input between the inner starting corner and the outer corner on that
	/// element's axes, flipping the sign where the corner lies on the negative side, and returns
	/// the magnitude.
	/// </summary>
	public float CheckLimitVal( FiveElementType type, float val )
	{
		Vector3 vpMax = GetFiveElementPosition( type, true );
		Vector3 vpMin = GetFiveElementMinPosition( type );
		Logger.Log( "Type = " + type + " Max : " + vpMax + " Min : " + vpMin + " Val : " + val );
		if ( FiveElementType.FET_METAI == type )
		{
			// Example for metal with default spans: input −1.5 becomes 1.5, lies between min y 1
			// and max y 2, and 1.5 is returned; input 3 becomes −3 and is raised to 1.
			val = -val;
			if( val < vpMin.y )
			{
				val = vpMin.y;
			}
			if( val > vpMax.y )
			{
				val = vpMax.y;
			}
		}
		else if ( FiveElementType.FET_WOOD == type || FiveElementType.FET_WATER == type )
		{
			if( FiveElementType.FET_WOOD == type ){ val = -val; }
			if( val < Mathf.Min( vpMin.x, vpMax.x ) )
			{
				val = Mathf.Min( vpMin.x, vpMax.x );
			}
			if( val > Mathf.Max( vpMin.x, vpMax.x ) )
			{
				val = Mathf.Max( vpMin.x, vpMax.x );
			}
		}
		else if ( FiveElementType.FET_FIRE == type || FiveElementType.FET_EARTH == type )
		{
			if ( FiveElementType.FET_FIRE == type )
			{
				val = -val;
				if( val < Mathf.Min( vpMin.x, vpMax.x ) )
				{
					val = Mathf.Min( vpMin.x, vpMax.x );
				}
				if( val > Mathf.Max( vpMin.x, vpMax.x ) )
				{
					val = Mathf.Max( vpMin.x, vpMax.x );
				}
				
				if( val < Mathf.Min( vpMin.y, vpMax.y ) )
				{
					val = Mathf.Min( vpMin.y, vpMax.y );
				}
				if( val > Mathf.Max( vpMin.y, vpMax.y ) )
				{
					val = Mathf.Max( vpMin.y, vpMax.y );
				}
			}
			else
			{
				if( val < Mathf.Min( vpMin.x, vpMax.x ) )
				{
					val = Mathf.Min( vpMin.x, vpMax.x );
				}
				if( val > Mathf.Max( vpMin.x, vpMax.x ) )
				{
					val = Mathf.Max( vpMin.x, vpMax.x );
				}

				val = -val;
				if( val < Mathf.Min( vpMin.y, vpMax.y ) )
				{
					val = Mathf.Min( vpMin.y, vpMax.y );
				}
				if( val > Mathf.Max( vpMin.y, vpMax.y ) )
				{
					val = Mathf.Max( vpMin.y, vpMax.y );
				}
			}
		}

		return Math.Abs( val );
	}
}
