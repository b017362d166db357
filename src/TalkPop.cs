/*
 * Shows a text popup at a world position, with TextPlan text laid over a NineGridsMesh background,
 * both under a scaled BK_TXT child. Awake parents each pop under a shared PopManager and sets up a
 * shared camera that renders only the POPOGUI layer. Update keeps that camera matched to the main
 * camera and turns the pop to face the same way. CreateTalkPop can be called again to rebuild the
 * text and the background.
 */
using UnityEngine;

public class TalkPop : MonoBehaviour
{
	const float DistanceRate = 0.2f;
	Camera popCamera;
	GameObject CameraGo;
	GameObject PopManager;
	TextPlan textPlan;
	GameObject nineGridsMesh;
	GameObject BK_TXT_go;
	/// <summary>
	/// Text units per mesh unit; TextPlan sizes are divided by this to get the background size.
	/// </summary>
	public static float PROPORTION = 10.6f;	

	float upSpace = 12;
	float bottomSpace = 12;
	float leftSpce = 12;
	float rightSpace = 12;

	void Awake()
	{
		PopManager = GameObject.Find("PopManager");
		if(PopManager == null)
		{
			PopManager= new GameObject("PopManager");
		}
		
		CameraGo = GameObject.Find("CameraGo");
		if(CameraGo == null)
		{
			CameraGo = new GameObject("CameraGo");
		}
		CameraGo.transform.parent =PopManager.transform;
		
		//Camera
		popCamera  =  CameraGo.GetComponent<Camera>();
		if(popCamera == null)
		{
			popCamera = CameraGo.AddComponent<Camera>();
		}
		
		// The camera clears only depth and culls to POPOGUI, so popups are drawn over what
		// lower-depth cameras rendered, from the main camera's viewpoint.
		popCamera.clearFlags =CameraClearFlags.Depth;
		popCamera.depth = -0.99f;
		popCamera.cullingMask = 1 << LayerMask.NameToLayer ("POPOGUI");
		popCamera.renderingPath = RenderingPath.Forward;
		popCamera.fieldOfView = Camera.main.fieldOfView;
		popCamera.far = 60;
		
		transform.parent =PopManager.transform;
		CameraGo.transform.position = Camera.main.transform.position;
		CameraGo.transform.rotation = Camera.main.transform.rotation;
	}

	void Update()
	{
		if(CameraGo == null)
		{
			return;
		}
		
		popCamera.fieldOfView = Camera.main.fieldOfView;
		CameraGo.transform.position = Camera.main.transform.position;
		CameraGo.transform.rotation = Camera.main.transform.rotation;
		// The pop looks along the camera's forward direction, so its face stays turned toward the
		// camera.
		transform.LookAt(transform.position+CameraGo.transform.forward);
	}

	public static TalkPop Create(string str,int lineLength,Vector3 pos,float distance)
	{
		GameObject go = new GameObject("Pop");
		go.transform.position = pos;
		TalkPop pop = go.AddComponent<TalkPop>();
		pop.CreateTalkPop(str,lineLength,distance);
		
		return pop;
	}

	public void CreateTalkPop(string str,int lineLength,float distance)
	{ 
		//1.BK_TXT
		if(BK_TXT_go ==null)
		{
			BK_TXT_go = new GameObject("BK_TXT");
		}
		BK_TXT_go.transform.parent = transform;
		BK_TXT_go.transform.localPosition = Vector3.zero;
		// Scale grows by 0.2 per unit of distance and is clamped to the range 1 to 2.5; distance
		// 10 gives 2, and distance 3 gives 1.
		Vector3 scale = Vector3.one*DistanceRate*distance;
		if(scale.x<1)
		{
			scale = Vector3.one;
		}
		if(scale.x>2.5)
		{
			scale = Vector3.one*2.5f;
		}
		BK_TXT_go.transform.localScale = scale;
		
		//2.Text
		if(textPlan == null)
		{
			textPlan = TextPlan.Create(str,lineLength,BK_TXT_go.transform);
		}
		else
		{
			textPlan.CreateTextPlan(str,lineLength,BK_TXT_go.transform);
		}
		
		// Adds 12 units of padding on each side, then converts by PROPORTION; text 40 wide gives
		// (24+40)/10.6 ≈ 6.04. Results below MINW and MINH are raised to them.
		float textTotalWidth = (leftSpce + rightSpace) + textPlan.TextWidth;
		float textTotalHeight = upSpace+bottomSpace+textPlan.TextHeight;
		float totalWidth,totalHeight;
		
		totalWidth = textTotalWidth / PROPORTION;
		totalHeight = textTotalHeight/ PROPORTION;
		
		float txtWidth = textPlan.TextWidth / PROPORTION;
		float txtHeight = textPlan.TextHeight / PROPORTION;
		
		if(totalWidth < NineGridsMesh.MINW)
		{
			totalWidth = NineGridsMesh.MINW;
		}
		
		if(totalHeight<NineGridsMesh.MINH)
		{
			totalHeight = NineGridsMesh.MINH;
		}
		
		
		// Centres the text block in the panel. y is raised by txtHeight because a TextMesh's
		// default anchor is its upper-left corner.
		textPlan.theText.transform.localPosition = new Vector3((totalWidth-txtWidth)/2,
		                                                        (totalHeight - txtHeight)/2 + txtHeight,
		                                                        textPlan.theText.transform.localPosition.z);
		
		// Destroys the previous background so that repeated calls leave only one panel.
		if(nineGridsMesh != null)
		{
			Destroy(nineGridsMesh);
		}
		
		nineGridsMesh = NineGridsMesh.CreateNineGrids(totalWidth,totalHeight,BK_TXT_go.transform,"EZGUI/Pop/MeshMat");
		// The x offset reduces to -(leftSpce+rightSpace)/(2*PROPORTION), about -1.13, whatever the
		// text width.
		BK_TXT_go.transform.localPosition = new Vector3(-textTotalWidth/(PROPORTION*2)+txtWidth/2,8.0f,0);
	}

	public void UpdatePos(Vector3 pos)
	{
		if(transform != null)
		{
			transform.position = pos;
		}
	}
	
	public void RestScale( Vector3 scale)
	{
		if(transform != null)
		{
			transform.localScale = scale;
		}
	}

	/// <summary>
	/// Destroys the background, the text object, BK_TXT and then the pop itself. OnDestroy also
	/// calls this, so destroying the pop directly runs the same teardown.
	/// </summary>
	public void DestoryPop()
	{
		if(nineGridsMesh != null)
		{
			Destroy(nineGridsMesh);
		}
		
		if(textPlan!=null)
		{
			textPlan.Clear();
		}
		
		if(BK_TXT_go != null)
		{
			Destroy(BK_TXT_go);		
		}
		
		if(gameObject!=null)
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		DestoryPop();
	}

	void OnApplicationQuit()
	{
		DestroyImmediate(gameObject);
	}
}
