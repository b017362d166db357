/*
 * Pushes the target's rigidbody once, along the source's forward direction tilted upward by an
 * angle, and then stays active until the duration runs out. Init takes the source transform and
 * the target rigidbody from the bound QTE and fails if either is missing. The first Update applies
 * the force.
 */
using UnityEngine;
public class QTEBevAddForce : QTEBev
{
    public float force { get; private set; }
    public float angle { get; private set; }
	
    private Transform sourceTrans;
	
    private Rigidbody targetRigibody;

    public QTEBevAddForce()
    {
        isMultiBev = false;
    }

    public QTEBevAddForce(QTEBevAddForce clone) : base(clone)
    {
        force = clone.force;
        angle = clone.angle;
        isMultiBev = false;
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevAddForce(this);
        return bev;
    }
	
	public override void TextRead (System.Collections.Generic.List<string> infoList, ref int index)
	{
		base.TextRead (infoList, ref index);
		
		// Tokens come in this order: duration, force, then angle.
		force = float.Parse(infoList[index++]);
		angle = float.Parse(infoList[index++]);
	}
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }

        sourceTrans = m_cQTE.GetSourceTrans();
        GameObject targetGameObj = m_cQTE.GetTargetGameObj();

        if (sourceTrans == null || targetGameObj == null)
        {
            return false;
        }

        targetRigibody = targetGameObj.rigidbody;

        if (targetRigibody == null)
        {
            return false;
        }
		
		return true;
	}
	
	public override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}
		
		timeCount += GameTime.deltaTime;
		
		
		if(!isStarted)
		{
            Vector3 vecForce = sourceTrans.forward;
            // Mathf.Tan takes radians, and the result is added to the y component. For example,
            // forward (0,0,1) with angle 0.785 gives (0,1,1), which normalizes to about
            // (0,0.707,0.707) and is then scaled by force.
            Vector3 tmpForceAngle = new Vector3(0.0f, Mathf.Tan(angle), 0.0f);
            vecForce = (vecForce + tmpForceAngle).normalized * force;
            targetRigibody.AddForce(vecForce);

			isStarted = true;
		}
		
		// The time is added before this test and the comparison is strict. With a duration of 0,
		// the behaviour quits on its first Update, right after the force is applied.
		if(timeCount > m_fAbidanceTime)
		{
			Quit();
		}
		
		return true;
	}
	
	public override void Quit ()
	{
		base.Quit ();
        sourceTrans = null;
        targetRigibody = null;
	}
}
