/*
 * Spawns an effect at a world position computed once in Init, and deletes it when the duration
 * expires. Position type 0 or 1 converts m_vecPos from the source's or target's local space to
 * world space, and type 2 uses it as is. Update spawns the effect once. A negative duration never
 * times out, and Quit then leaves the effect alive.
 */
using UnityEngine;


// 创建特效
public class QTEBevCreatEffect : QTEBev
{
    public int m_iPosType { get; private set; }
    public int m_iEffectID { get; private set; }
    public Vector3 m_vecPos { get; private set; }

	private Vector3 effectPos;
	
	private int effectMark = -1;

    public QTEBevCreatEffect()
    {
        isMultiBev = true;
    }

    public QTEBevCreatEffect(QTEBevCreatEffect clone)
        : base(clone)
    {
        isMultiBev = true;
        m_iPosType = clone.m_iPosType;
        m_iEffectID = clone.m_iEffectID;
        m_vecPos = clone.m_vecPos;
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevCreatEffect(this);

        return bev;
    }
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }
		effectMark = -1;
		switch(m_iPosType)
		{
			case 0:
				// 角色源位置
				Transform tmpTrans = m_cQTE.GetSourceTrans();
				if(tmpTrans == null)
				{
					return false;
				}
				
				// Example: a source at (10,0,0) with no rotation or scale, and m_vecPos (0,1,2),
				// gives effectPos (10,1,2).
				effectPos = tmpTrans.TransformPoint(m_vecPos);
			break;
			case 1:
				// 目标位置
				tmpTrans = m_cQTE.GetTargetTrans();
				if(tmpTrans == null)
				{
					return false;
				}
				
				effectPos = tmpTrans.TransformPoint(m_vecPos);
			break;
			case 2:
				// 绝对位置
				effectPos = m_vecPos;
			break;
			// Any other type leaves effectPos unchanged, which is zero on a fresh instance, and
			// Init still succeeds.
			default:
			break;
		}
		
		return true;
	}
	
	public override void TextRead (System.Collections.Generic.List<string> infoList, ref int index)
	{
        base.TextRead(infoList, ref index);
		
		m_iPosType = int.Parse(infoList[index++]);
		m_iEffectID = int.Parse(infoList[index++]);
		
		// Tokens come in this order: duration, position type, effect ID, then x, y and z.
		float x = float.Parse(infoList[index++]);
		float y = float.Parse(infoList[index++]);
		float z = float.Parse(infoList[index++]);
		
		m_vecPos = new Vector3(x,y,z);
	}
	
	public override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}

        if (m_fAbidanceTime >= 0.0f)
        {
            if (timeCount >= m_fAbidanceTime)
            {
                Quit();
                return false;
            }

            timeCount += GameTime.deltaTime;
        }
		
		if(!isStarted)
		{
			effectMark = SingletonMono<EffectManager>.GetInstance().AddEffect(m_iEffectID,Vector3.zero,Vector3.zero,effectPos,Quaternion.identity);
			
			isStarted = true;
		}
		
		return true;
	}

	public override void Quit ()
	{
        base.Quit();
		// Deletion needs a spawned effect and a non-negative duration, so effects with a negative
		// duration outlive the behaviour.
		if(effectMark >= 0 && m_fAbidanceTime >= 0.0f)
		{
			SingletonMono<EffectManager>.GetInstance().Delete(effectMark);
		}
	}
}
