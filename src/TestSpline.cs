/*
 * Test behaviour with three buttons: Run starts a StageBevSplineInerpolator on the player from the
 * transforms under root, Stop ends both motions, and Curve replays the offsets of the trans array
 * from the player's current position at one per second.
 */
using UnityEngine;

public class TestSpline : MonoBehaviour {
	public Transform root;
	public eOrientationMode mode;
	StageBevSplineInerpolator bevspline;
	void Start()
	{
		posx=new AnimationCurve();
		posy=new AnimationCurve();
		posz=new AnimationCurve();
		for(int i=0;i<trans.Length;i++)
		{
			// Each key sits at time i with the offset of trans[i] from trans[0], so the curve
			// starts at zero offset.
			posx.AddKey(i,trans[i].position.x-trans[0].position.x);
			posy.AddKey(i,trans[i].position.y-trans[0].position.y);
			posz.AddKey(i,trans[i].position.z-trans[0].position.z);
		}
	}
	void Update()
	{
		if(bevspline!=null)
		{
			// The interpolator returns false on the frame it reaches its end, and that frame is
			// logged here.
			if(!bevspline.Update ())
			{
				Debug.LogWarning(DU.Warning("Over"));
			}
		}
		if(move)
		{
			Player.Instance.GetTrans().position=startpos+new Vector3(posx.Evaluate(m_Time),posy.Evaluate(m_Time),posz.Evaluate(m_Time));
			m_Time+=GameTime.deltaTime;
		}
	}
	float m_Time;
	AnimationCurve posx;
	AnimationCurve posy;
	AnimationCurve posz;
	public float duration=3;
	public Vector3 direction=new Vector3(10,10,0);
	public Transform[] trans;
	bool move;
	Vector3 startpos;
	void OnGUI()
	{
		if(GUI.Button(new Rect(0,100,100,50),"Run"))
		{
			StageRoleCtl.MFSToQTE(null,null,false);
			bevspline=new StageBevSplineInerpolator(Player.Instance.GetTrans(),mode,StageBevSplineInerpolator.MoveType.AtoB,SplineController.GetTransforms(root),duration,duration);
		}
		if (GUI.Button(new Rect(0,150,100,50),"Stop"))
		{
			StageRoleCtl.QTEToMFS();
			move=false;
			bevspline=null;
		}

		if(GUI.Button(new Rect(0,200,100,50),"Curve"))
		{
			StageRoleCtl.QTEToMFS();
			m_Time=0;
			move=true;
			startpos=Player.Instance.GetTrans().position;
		}
	}
}
