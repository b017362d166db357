/*
 * Builds a flat nine-slice panel mesh of a given width and height and puts it on a new child
 * object with a loaded material. Corner quads keep a fixed size of PW by PH, a third of MINW and
 * MINH. The top and bottom edges are filled with repeated PW-wide tiles and the left and right
 * edges with PH-high tiles, each edge ending in one partial tile for the remainder, and the centre
 * is one stretched quad. The static size fields are shared by every call and read by TalkPop, so
 * each factory sets them before building. CreateMesh runs CreateVertexArray first because it
 * computes the tile counts and vertex count that the triangle, normal and UV builders read.
 */
using UnityEngine;

public class NineGridsMesh
{
	/// <summary>
	/// Minimum panel size. PW and PH are derived from it, so a new MINW or MINH takes effect only
	/// once PW and PH are recomputed, as both factories do.
	/// </summary>
	public static float MINW = 6.0f;
	public static float MINH = 6.0f;
	static float PW = MINW*1.0f/3;
	static float PH = MINH*1.0f/3;
	/// <summary>
	/// Captured once at type initialization; CreateNineGrids resets the shared sizes to these, and
	/// CreateNineGridsEx restores them after its build.
	/// </summary>
	static readonly float DEFW = MINW;
	static readonly float DEFH = MINH;
	
	private float m_width;
	private float m_height;
	private GameObject m_go;
	private MeshFilter m_mshFltr;
	private MeshRenderer m_mshRnd;
	/// <summary>
	/// Full PW-wide tiles along the top and bottom edges, with the leftover width below PW in
	/// m_upBottomCutWidth; the left and right edges use the same pair of fields with PH.
	/// </summary>
	private int m_upBottomGirdCount;
	private float m_upBottomCutWidth;
	private int m_leftRightGirdCount;
	private float m_leftRightCutHeight;
	private int m_vertexCount;

	/// <summary>
	/// Resets the shared sizes to their defaults so that custom sizes from an earlier
	/// CreateNineGridsEx do not carry into this build.
	/// </summary>
	public static GameObject CreateNineGrids(float width,float height,Transform trans,string path)
	{
		MINW= DEFW;
		MINH= DEFH;
		PW  = MINW*1.0f/3;
		PH  = MINH*1.0f/3;
		// A panel smaller than two corners cannot fit; at the defaults PW is 2, so a width below 4
		// returns null.
		if(width<2*PW||height<2*PH)
		{
			Debug.LogWarning("Create nineGrids failed,size is too small!");
			return null;
		}
		NineGridsMesh ngm = new NineGridsMesh();
		Material mat = ResourceLoader.Load(path,typeof(Material)) as Material;
		// A missing material is only logged, and the mesh is still built and given the null
		// material.
		if(mat == null)
		{
			Debug.Log("load mesh failed!");
		}
		return ngm.CreateGo(width,height,mat,trans);
	}

	/// <summary>
	/// Works like CreateNineGrids but uses caller-chosen minimum sizes, which are written into the
	/// shared statics for the build and then set back to the defaults.
	/// </summary>
	public static GameObject CreateNineGridsEx(float width,float height,Transform trans,string path,float mWidth,float mHeight)
	{
		MINW= mWidth;
		MINH= mHeight;
		PW  = MINW*1.0f/3;
		PH  = MINH*1.0f/3;
		
		if(width<2*PW||height<2*PH)
		{
			Debug.LogWarning("Create nineGrids failed,size is too small!");
			return null;
		}
		NineGridsMesh ngm = new NineGridsMesh();
		Material mat = ResourceLoader.Load(path,typeof(Material)) as Material;
		if(mat == null)
		{
			Debug.Log("load mesh failed!");
		}
		GameObject go = ngm.CreateGo(width,height,mat,trans);
		MINW= DEFW;
		MINH= DEFH;
		PW  = MINW*1.0f/3;
		PH  = MINH*1.0f/3;
		return go;
	}
	
	/// <summary>
	/// Creates the "PopBackGround" child on the POPOGUI layer, which TalkPop's camera renders. Its
	/// identity local transform puts the mesh coordinates in the parent's space, starting at the
	/// parent's origin.
	/// </summary>
	GameObject CreateGo(float w,float h,Material mat,Transform trans)
	{
		GameObject go = new GameObject("PopBackGround");
		go.layer = LayerMask.NameToLayer ("POPOGUI");
		go.transform.parent = trans;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = new Vector3(1,1,1);
		
		m_mshFltr = go.AddComponent<MeshFilter>();
		m_mshRnd = go.AddComponent<MeshRenderer>();
		m_width = w;
		m_height = h;
		m_go = go;
		
		CreateMesh();
		m_go.renderer.sharedMaterial = mat;
		
		return m_go;
	}
	
	/// <summary>
	/// Vertices come first because CreateVertexArray sets m_vertexCount and the tile counts that
	/// the other three builders use.
	/// </summary>
	void CreateMesh()
	{	
		Mesh msh = new Mesh();
		m_mshFltr.mesh = msh;
		
		msh.vertices = CreateVertexArray();
		msh.triangles = CreateTriangles();
		msh.normals = CreateNormals();
		msh.uv = CreaetUV();
	}
	
	/// <summary>
	/// Texture coordinates follow the same quad order as CreateVertexArray, one per vertex. Corners
	/// sample the texture's corner thirds and the centre samples the middle third. Edge tiles
	/// repeat the middle third of their side, and a partial tile samples only the fraction cut/PW
	/// of it; for example, PW 2 and cut 1 map u from 1/3 to 1/2.
	/// </summary>
	Vector2[] CreaetUV()
	{
		Vector2[] verArr = new Vector2[m_vertexCount];
		float unit = 1.0f/3;
		
		int count = 0;
		//First four vertices
		verArr[count++] = new Vector2(0, 0);
		verArr[count++] = new Vector2(unit, 0);
		verArr[count++] = new Vector2(0, unit);
		verArr[count++] = new Vector2(unit, unit);
		
		verArr[count++] = new Vector2(1-unit, 0);
		verArr[count++] = new Vector2(1, 0);
		verArr[count++] = new Vector2(1-unit, unit);
		verArr[count++] = new Vector2(1, unit);
		
		verArr[count++] = new Vector2(0, 1-unit);
		verArr[count++] = new Vector2(unit, 1-unit);
		verArr[count++] = new Vector2(0, 1);
		verArr[count++] = new Vector2(unit, 1);
		
		verArr[count++] = new Vector2(1-unit, 1-unit);
		verArr[count++] = new Vector2(1, 1-unit);
		verArr[count++] = new Vector2(1-unit, 1);
		verArr[count++] = new Vector2(1, 1);
		
		verArr[count++] = new Vector2(unit, unit);
		verArr[count++] = new Vector2(1-unit, unit);
		verArr[count++] = new Vector2(unit,  1-unit);
		verArr[count++] = new Vector2(1-unit, 1-unit);
		
		for(int i=0;i<m_upBottomGirdCount;i++)
		{
			verArr[count++] = new Vector2(unit, 0);
			verArr[count++] = new Vector2(2*unit, 0);
			verArr[count++] = new Vector2(unit, unit);
			verArr[count++] = new Vector2(2*unit, unit);
		}
		
		if(m_upBottomCutWidth!=0)
		{
			verArr[count++] = new Vector2(unit, 0);
			verArr[count++] = new Vector2(unit + m_upBottomCutWidth*unit/(PW), 0);
			verArr[count++] = new Vector2(unit, unit);
			verArr[count++] = new Vector2(unit + m_upBottomCutWidth*unit/(PW), unit);
		}
		
		for(int i=0;i<m_upBottomGirdCount;i++)
		{
			verArr[count++] = new Vector2(unit, 1-unit);
			verArr[count++] = new Vector2(2*unit, 1-unit);
			verArr[count++] = new Vector2(unit, 1);
			verArr[count++] = new Vector2(2*unit, 1);
		}
		
		if(m_upBottomCutWidth!=0)
		{
			verArr[count++] = new Vector2(unit, 1-unit);
			verArr[count++] = new Vector2(unit + m_upBottomCutWidth*unit/(PW), 1-unit);
			verArr[count++] = new Vector2(unit, 1);
			verArr[count++] = new Vector2(unit + m_upBottomCutWidth*unit/(PW), 1);
		}
		
		for(int i=0;i<m_leftRightGirdCount;i++)
		{
			verArr[count++] = new Vector2(0, unit);
			verArr[count++] = new Vector2(unit, unit);
			verArr[count++] = new Vector2(0, 2*unit);
			verArr[count++] = new Vector2(unit, 2*unit);
		}
		
		if(m_leftRightCutHeight!=0)
		{
			verArr[count++] = new Vector2(0, unit);
			verArr[count++] = new Vector2(unit, unit);
			verArr[count++] = new Vector2(0, unit + m_leftRightCutHeight*unit/(PH));
			verArr[count++] = new Vector2(unit, unit + m_leftRightCutHeight*unit/(PH));
		}
		
		for(int i=0;i<m_leftRightGirdCount;i++)
		{
			verArr[count++] = new Vector2(1-unit, unit);
			verArr[count++] = new Vector2(1, unit);
			verArr[count++] = new Vector2(1-unit, 2*unit);
			verArr[count++] = new Vector2(1, 2*unit);
		}
		
		if(m_leftRightCutHeight!=0)
		{
			verArr[count++] = new Vector2(1-unit, unit);
			verArr[count++] = new Vector2(1, unit);
			verArr[count++] = new Vector2(1-unit, unit + m_leftRightCutHeight*unit/(PH));
			verArr[count++] = new Vector2(1, unit + m_leftRightCutHeight*unit/(PH));
		}
		
		return verArr;
	}
	
	/// <summary>
	/// Every normal points along -Z, perpendicular to the flat panel in the xy plane.
	/// </summary>
	Vector3[] CreateNormals()
	{
		Vector3[] nms = new Vector3[m_vertexCount];
		for(int i=0;i<m_vertexCount;i++)
		{
			nms[i] = -Vector3.forward;
		}
		return nms;
	}
	
	/// <summary>
	/// Each four vertices form one quad in the order bottom-left, bottom-right, top-left,
	/// top-right. Each quad yields the triangles (i, i+2, i+1) and (i+1, i+2, i+3). m_vertexCount
	/// is 20 plus multiples of 8, so the loop fills the array exactly.
	/// </summary>
	int[] CreateTriangles()
	{
		int triCount = (m_vertexCount/4)*2;
		int[] triArr = new int[triCount*3];
		
		int key=0;
		for(int i=0;i<m_vertexCount;)
		{
			triArr[key++] = i;
			triArr[key++] = i+2;
			triArr[key++] = i+1;
			triArr[key++] = i+1;
			triArr[key++] = i+2;
			triArr[key++] = i+3;
			
			i+=4;
		}
		
		return triArr;
	}
	
	/// <summary>
	/// Computes the edge tiling from the current size and returns positions in the xy plane at z 0,
	/// with the origin at the bottom-left corner.
	/// </summary>
	Vector3[] CreateVertexArray()
	{
		// The span between the two corners, width minus 2*PW, splits into whole PW tiles plus a
		// remainder below PW.
		m_upBottomCutWidth = (m_width-2*PW) % PW;
		m_upBottomGirdCount = (int)((m_width-2*PW)/PW);
		m_leftRightCutHeight = (m_height-2*PH)%PH;
		m_leftRightGirdCount = (int)((m_height-2*PH)/PH);
		// Worked example at the defaults, where PW and PH are 2. Width 9 gives 2 full tiles and a
		// cut of 1, and height 6 gives 1 full tile and no cut. The count is 20 + 2*3*4 + 2*1*4 =
		// 52 vertices, which is 13 quads and 26 triangles.
		m_vertexCount =  20 + 2*(m_upBottomGirdCount + (m_upBottomCutWidth==0? 0:1))*4 + 2*(m_leftRightGirdCount+(m_leftRightCutHeight==0?0:1))*4;
		
		Vector3[] ver = new Vector3[m_vertexCount];
		//Create Vertex
		int count  = 0;
		//First four vertices
		ver[count++] = new Vector3(0,0,0);
		ver[count++] = new Vector3(PW, 0, 0);
		ver[count++] = new Vector3(0, PH, 0);
		ver[count++] = new Vector3(PW, PH, 0);
		
		ver[count++] = new Vector3(m_width-PW, 0, 0);
		ver[count++] = new Vector3(m_width, 0, 0);
		ver[count++] = new Vector3(m_width-PW, PH, 0);
		ver[count++] = new Vector3(m_width, PH, 0);
		
		ver[count++] = new Vector3(0, m_height-PH, 0);
		ver[count++] = new Vector3(PW, m_height-PH, 0);
		ver[count++] = new Vector3(0, m_height, 0);
		ver[count++] = new Vector3(PW, m_height, 0);
		
		ver[count++] = new Vector3(m_width-PW, m_height-PH, 0);
		ver[count++] = new Vector3(m_width, m_height-PH, 0);
		ver[count++] = new Vector3(m_width-PW, m_height, 0);
		ver[count++] = new Vector3(m_width, m_height, 0);
		
		// Vertices are not shared between quads, so each quad carries its own UVs. The centre quad
		// spans the inner corners and stretches to any size.
		ver[count++] = new Vector3(PW, PH, 0);
		ver[count++] = new Vector3(m_width-PW, PH, 0);
		ver[count++] = new Vector3(PW, m_height-PH, 0);
		ver[count++] = new Vector3(m_width-PW, m_height-PH, 0);
		//First four vertices end
		
		//Up Side
		for(int i=0;i<m_upBottomGirdCount;i++)
		{
			ver[count++] = new Vector3(PW + PW*i, 0, 0);
			ver[count++] = new Vector3(PW + PW*(i+1), 0, 0);
			ver[count++] = new Vector3(PW + PW*i, PH, 0);
			ver[count++] = new Vector3(PW + PW*(i+1), PH, 0);
		}
		//Cut
		if(m_upBottomCutWidth!=0)
		{
			// The partial tile starts after the last full tile and ends where the right corner
			// begins, at width minus PW.
			ver[count++] = new Vector3(PW + m_upBottomGirdCount*PW, 0, 0);
			ver[count++] = new Vector3(m_width - PW, 0, 0);
			ver[count++] = new Vector3(PW + m_upBottomGirdCount*PW, PH, 0);
			ver[count++] = new Vector3(m_width - PW, PH, 0);
		}
		//Bottom Side
		for(int i=0;i<m_upBottomGirdCount;i++)
		{
			ver[count++] = new Vector3(PW + PW*i, m_height-PH, 0);
			ver[count++] = new Vector3(PW + PW*(i+1), m_height-PH, 0);
			ver[count++] = new Vector3(PW + PW*i, m_height, 0);
			ver[count++] = new Vector3(PW + PW*(i+1), m_height, 0);
		}
		//Cut
		if(m_upBottomCutWidth!=0)
		{
			ver[count++] = new Vector3(PW + m_upBottomGirdCount*PW, m_height-PH, 0);
			ver[count++] = new Vector3(m_width - PW, m_height-PH, 0);
			ver[count++] = new Vector3(PW + m_upBottomGirdCount*PW, m_height, 0);
			ver[count++] = new Vector3(m_width - PW, m_height, 0);
		}
		//Left And Right Side
		//Left Side
		for(int i=0;i<m_leftRightGirdCount;i++)
		{
			ver[count++] = new Vector3(0, PH + i*PH, 0);
			ver[count++] = new Vector3(PW, PH + i*PH, 0);
			ver[count++] = new Vector3(0, PH + (i+1)*PH, 0);
			ver[count++] = new Vector3(PW, PH + (i+1)*PH, 0);
		}
		//Cut
		if(m_leftRightCutHeight!=0)
		{
			// The partial tile ends at height minus PH, where the upper corners begin.
			ver[count++] = new Vector3(0, PH + m_leftRightGirdCount*PH, 0);
			ver[count++] = new Vector3(PW, PH + m_leftRightGirdCount*PH, 0);
			ver[count++] = new Vector3(0, m_height - PH, 0);
			ver[count++] = new Vector3(PW, m_height - PH , 0);
		}
		//Right Side
		for(int i=0;i<m_leftRightGirdCount;i++)
		{
			ver[count++] = new Vector3(m_width-PW, PH + i*PH, 0);
			ver[count++] = new Vector3(m_width, PH + i*PH, 0);
			ver[count++] = new Vector3(m_width-PW, PH + (i+1)*PH, 0);
			ver[count++] = new Vector3(m_width, PH + (i+1)*PH, 0);
		}
		//Cut
		if(m_leftRightCutHeight!=0)
		{
			ver[count++] = new Vector3(m_width - PW, PH + m_leftRightGirdCount*PH, 0);
			ver[count++] = new Vector3(m_width, PH + m_leftRightGirdCount*PH, 0);
			ver[count++] = new Vector3(m_width - PW, m_height - PH, 0);
			ver[count++] = new Vector3(m_width,m_height - PH , 0);
		}
		
		return ver;
	}
}
