/*
 * Moves a transform along a Catmull-Rom path built from a set of transforms, with squad
 * interpolation between node rotations. The constructor turns the transforms into timed nodes
 * relative to the target's current pose and pads both ends. Update moves a time value forward
 * (AtoB) or backward (BtoA), finds the segment holding it, eases the segment fraction and writes
 * position and rotation to the target. At either end it snaps to that end's node through ChangeBev
 * and returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class StageBevSplineInerpolator : UpdateBevBase
{
	/// <summary>
	/// One path node: position, rotation, time in seconds from the start, and the two ease values
	/// passed to MathUtils.Ease for the segment that begins at this node.
	/// </summary>
	internal class SplineNode 
	{
		internal Vector3 Point;
		internal Quaternion Rot;
		internal float Time;
		internal Vector2 EaseIO;

		internal SplineNode ( Vector3 p, Quaternion q, float t, Vector2 io )
		{
			this.Point = p;
			this.Rot = q;
			this.Time = t;
			this.EaseIO = io;
		}
		internal SplineNode( SplineNode o )
		{
			this.Point = o.Point;
			this.Rot = o.Rot;
			this.Time = o.Time;
			this.EaseIO = o.EaseIO;
		}
	}

	Transform m_Target;

	List<SplineNode> mNodes = new List<SplineNode>();

	/// <summary>
	/// Not changed after its initial 1, so the forward run takes the atobtime given to the
	/// constructor.
	/// </summary>
	float m_AtoBSpeed = 1.0f;
	float m_BtoASpeed = 1.0f;
	float mCurrentTime;

	/// <summary>
	/// First node of the current segment; it starts at 1 because node 0 is a padding copy.
	/// </summary>
	int mCurrentIdx = 1;
	public MoveType m_MoveType;
	public StageBevAfterAWhile m_BevAfterAWhile;
	public StageBevSplineInerpolator(Transform target,eOrientationMode OrientationMode,MoveType movetype, Transform[] tranNodes,
		float atobtime,float btoatime)
	{
		Reset ();
		this.m_Target = target;
		this.m_MoveType = movetype;
		// The backward speed scales the same node times so that the reverse run lasts btoatime; 2
		// s forward and 4 s back gives 0.5.
		this.m_BtoASpeed = atobtime / btoatime;
		if (tranNodes.Length > 1) {
			List<Vector3> poslist = new List<Vector3> ();
			List<Quaternion> rotlist = new List<Quaternion> ();
			poslist.Add (this.m_Target.position);
			rotlist.Add (this.m_Target.rotation);
			for (int i = 1; i < tranNodes.Length; i++) {
				poslist.Add (this.m_Target.position + tranNodes [i].position - tranNodes [0].position); 
				rotlist.Add (tranNodes [i].rotation);
			}
			// Times are evenly spaced: 3 transforms and an atobtime of 2 give node times 0, 1 and
			// 2.
			float singletime = atobtime / (poslist.Count - 1);
			for (int i = 0; i < poslist.Count; i++) {
				if (OrientationMode == eOrientationMode.NODE_ORIENTATION) {
					AddPoint (poslist [i], rotlist [i], singletime * i, new Vector2 (0.0f, 1.0f));
				} else if (OrientationMode == eOrientationMode.TANGENT) {
					Quaternion rot;
					if (i != tranNodes.Length - 1) {
						rot = Quaternion.LookRotation (poslist[i + 1] - poslist[i],tranNodes[i].up);
					} else {
						// The last node has no next point, so it reuses the rotation just added
						// for the node before it.
						rot = mNodes [i - 1].Rot;
					} 
					AddPoint (poslist [i], rot, singletime * i, new Vector2 (0.0f, 1.0f));
				}
			}
			for (int i = 1; i < mNodes.Count; ++i) {
				SplineNode cur = mNodes [i];
				SplineNode prev = mNodes [i - 1];

				// Flipping a quaternion into the previous one's hemisphere keeps the same rotation
				// but makes the interpolation take the shorter arc.
				if (Quaternion.Dot (cur.Rot, prev.Rot) < 0.0f) {
					cur.Rot.x = -cur.Rot.x;
					cur.Rot.y = -cur.Rot.y;
					cur.Rot.z = -cur.Rot.z;
					cur.Rot.w = -cur.Rot.w;
				}
			}
			// Repeating the first and last nodes gives the end segments the outer neighbours the
			// spline needs, so n transforms become n+2 nodes.
			mNodes.Insert (0, mNodes [0]);
			mNodes.Add (mNodes [mNodes.Count - 1]);
		} else {
			AddPoint (this.m_Target.position, this.m_Target.rotation, 0.0f, new Vector2 (0.0f, 1.0f));
		}
	}

	public override void Reset ()
	{
		base.Reset ();
		mNodes.Clear ();
		mCurrentIdx = 1;
		mCurrentTime = 0.0f; 
	}

	public override bool Update ()
	{
		if (!base.Update ()) {
			return false;
		}
		if (m_MoveType == MoveType.AtoB) {
			// A path with fewer than 4 nodes has no full segment, so the target snaps to B
			// straight away.
			if( mNodes.Count<4)
			{
				ChangeBev(MoveType.B);
			}else{
					mCurrentTime += GameTime.deltaTime*m_AtoBSpeed;
				if (mCurrentTime >= mNodes [mCurrentIdx + 1].Time) {
					// Segment indices stay within 1..Count-3 so that GetSquad and
					// GetHermiteInternal can read one node before and two after.
					if (mCurrentIdx < mNodes.Count - 3) {
						++mCurrentIdx;
					} else {
						ChangeBev (MoveType.B);
						return false;
					}
				}
				float timeParam = (mCurrentTime - mNodes [mCurrentIdx].Time) / (mNodes [mCurrentIdx + 1].Time - mNodes [mCurrentIdx].Time);
				timeParam = MathUtils.Ease (timeParam, mNodes [mCurrentIdx].EaseIO.x, mNodes [mCurrentIdx].EaseIO.y);
				m_Target.position = GetHermiteInternal (mCurrentIdx, timeParam);
				m_Target.rotation = GetSquad (mCurrentIdx, timeParam);
			}
		} else if (m_MoveType == MoveType.BtoA) {
			if(mNodes.Count<4)
			{
				ChangeBev(MoveType.A);
			}else{
				mCurrentTime -= GameTime.deltaTime*m_BtoASpeed;
				if (mCurrentTime <= mNodes [mCurrentIdx].Time) {
					if (mCurrentIdx > 1) {
						--mCurrentIdx;
					} else {
						ChangeBev (MoveType.A);
						return false;
					}
				}   
				float timeParam = (mCurrentTime - mNodes [mCurrentIdx].Time) / (mNodes [mCurrentIdx + 1].Time - mNodes [mCurrentIdx].Time);
				timeParam = MathUtils.Ease (timeParam, mNodes [mCurrentIdx].EaseIO.x, mNodes [mCurrentIdx].EaseIO.y);
				m_Target.position = GetHermiteInternal (mCurrentIdx, timeParam);
				m_Target.rotation = GetSquad (mCurrentIdx, timeParam);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Changes the bev.
	/// </summary>
	/// <param name="movetype">Movetype.</param>
	public void ChangeBev( MoveType movetype )
	{
		m_MoveType = movetype;
		if (m_MoveType == MoveType.A) {
			// A and B snap the target to the padded first or last node; AtoB and BtoA only switch
			// direction and continue from the current time and segment.
			m_Target.position = mNodes[0].Point;
			m_Target.rotation = mNodes[0].Rot;
		} else if (m_MoveType == MoveType.B) {
			m_Target.position = mNodes[mNodes.Count-1].Point;
			m_Target.rotation = mNodes[mNodes.Count-1].Rot;
		} else if (m_MoveType == MoveType.NONE) {
			
		}
	}
	#region 差值
	
	#region Spline
	
	public void AddPoint( Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut )
	{
		mNodes.Add( new SplineNode( pos, quat, timeInSeconds, easeInOut ) );
	}
	
	Quaternion GetSquad( int idxFirstPoint, float t )
	{
		Quaternion q0 = mNodes[idxFirstPoint - 1].Rot;
		Quaternion q1 = mNodes[idxFirstPoint].Rot;
		Quaternion q2 = mNodes[idxFirstPoint + 1].Rot;
		Quaternion q3 = mNodes[idxFirstPoint + 2].Rot;
		Quaternion tgA = MathUtils.GetSquadIntermediate( q0, q1, q2 );
		Quaternion tgB = MathUtils.GetSquadIntermediate( q1, q2, q3 );
		return MathUtils.GetQuatSquad( t, q1, q2, tgA, tgB );
	}
	
	public Vector3 GetHermiteInternal( int idxFirstPoint, float t )
	{
		float tt = t*t;
		float ttt = tt*t;
		//插值系数
		Vector3 p0 = mNodes[idxFirstPoint-1].Point;
		Vector3 p1 = mNodes[idxFirstPoint].Point;
		Vector3 p2 = mNodes[idxFirstPoint+1].Point;
		Vector3 p3 = mNodes[idxFirstPoint+2].Point;
		
		float tension = 0.5f;	// 0.5f equivalent to the Catmull-Rom Spline
		
		Vector3 t1 = tension * ( p2 - p0 );
		Vector3 t2 = tension * ( p3 - p1 );
		
		float Blend1 = 2*ttt - 3*tt + 1;
		float Blend2 = -2*ttt + 3*tt;
		float Blend3 = ttt - 2*tt + t;
		float Blend4 = ttt - tt;
		
		// At t=0 this gives p1 and at t=1 p2; at t=0.5 the weights are 0.5, 0.5, 0.125 and -0.125.
		return Blend1*p1 + Blend2*p2 + Blend3*t1 + Blend4*t2;
	}
	
	public Vector3 GetHermiteAtTime( float timeParam )
	{
		// Finds the segment by time instead of by the running index; times at or past the last
		// real node return that node's point.
		if( timeParam >= mNodes[mNodes.Count-2].Time )
			return mNodes[mNodes.Count-2].Point;
		
		// find the first node beyond timeParam.
		int idx = 1;
		
		for( ; idx < mNodes.Count - 1; ++idx )
			if( mNodes[idx].Time > timeParam )
				break;
		
		// back up to first point in the window
		int flooredIdx = idx - 1;
		// determine where we are between the 'knots'
		
		float window = (timeParam - mNodes[flooredIdx].Time) / (mNodes[flooredIdx+1].Time - mNodes[flooredIdx].Time);
		window = MathUtils.Ease( window, mNodes[flooredIdx].EaseIO.x, mNodes[flooredIdx].EaseIO.y );
		return GetHermiteInternal( flooredIdx, window );
	}
	
	#endregion
	#endregion 差值

	public enum MoveType
	{
		AtoB = 0 ,
		BtoA = 1,
		A =2,
		B = 3,
		NONE = 4,
	}
}
