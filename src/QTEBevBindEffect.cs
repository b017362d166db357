/*
 * Attaches an effect to a named descendant of the source or target transform, and deletes it when
 * the behaviour ends. Init chooses the transform, and the first Update spawns the effect through
 * EffectManager. Time is counted only when the duration is non-negative. With a negative duration
 * the effect stays until Quit is called from outside.
 */
using UnityEngine;


// 绑定特效
public class QTEBevBindEffect : QTEBev
{
    public bool m_bIsSource { get; private set; }
    public int m_iEffectID { get; private set; }
    public string m_strBindPosName { get; private set; }

    private Transform bindTransform;
	protected int effectMark = -1;

    public QTEBevBindEffect()
    {
        isMultiBev = true;
    }

    public QTEBevBindEffect(QTEBevBindEffect clone)
        : base(clone)
    {
        isMultiBev = true;
        m_bIsSource = clone.m_bIsSource;
        m_iEffectID = clone.m_iEffectID;
        m_strBindPosName = clone.m_strBindPosName;
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevBindEffect(this);
        return bev;
    }
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }
		// Resetting the mark here means a reused instance never deletes an effect handle left over
		// from a previous run.
		effectMark = -1;
        if (m_bIsSource)
        {
            bindTransform = m_cQTE.GetSourceTrans();
        }
        else
        {
            bindTransform = m_cQTE.GetTargetTrans();
        }

        if (bindTransform == null)
        {
            return false;
        }
        // The lookup result replaces the root transform. If it yields null, every later Update
        // returns false without quitting.
        bindTransform = NS_RoleBaseFun.RoleBaseFun.FindDescendants(bindTransform, m_strBindPosName);
		return true;
	}
	
	public override void TextRead (System.Collections.Generic.List<string> infoList, ref int index)
	{
        base.TextRead(infoList, ref index);
		// Any token starting with "TRUE" means the source role. Anything else, including lowercase
		// "true", means the target.
		m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
		m_iEffectID = int.Parse(infoList[index++]);
		m_strBindPosName = infoList[index++];
	}
	
	public override bool Update ()
	{
        if (bindTransform == null)
        {
            return false;
        }

        if (m_fAbidanceTime >= 0.0f)
        {
            // The timer is checked before it is incremented. With a duration of 0, Update quits on
            // its first call, before any effect is spawned.
            if (timeCount >= m_fAbidanceTime)
            {
                Quit();
                return false;
            }

            timeCount += GameTime.deltaTime;
        }
		
		if(!isStarted)
		{
			if(bindTransform != null)
			{
				effectMark = SingletonMono<EffectManager>.GetInstance().AddEffect(m_iEffectID,Vector3.zero,Vector3.zero,Vector3.zero,Quaternion.identity,bindTransform.gameObject);
			}
			
			isStarted = true;
		}
		
		return true;
	}

	public override void Quit ()
	{
		base.Quit ();
		// effectMark stays -1 when nothing was spawned, so Delete is skipped.
		if(effectMark >= 0)
		{
			SingletonMono<EffectManager>.GetInstance().Delete(effectMark);
		}
		
		bindTransform = null;
	}
}
