/*
 * Base class for a timed QTE behaviour. TextRead takes the duration from a token list, and Init
 * binds the behaviour to a QTEBase and resets the timer and start flag. Update returns false once
 * nothing is bound, and Quit drops the binding and sets IsOver.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBev
{
    public float m_fAbidanceTime { get; private set; }

    public bool isMultiBev { get; protected set; }

    public bool IsOver { get;private set; }

    public QTEBev()
    {
        
    }

    public QTEBev(QTEBev clone)
    {
        // Only the duration is copied. isMultiBev is set by subclass constructors, and runtime
        // state is set by Init.
        m_fAbidanceTime = clone.m_fAbidanceTime;
    }

    public virtual QTEBev Clone()
    {
        QTEBev bev = new QTEBev(this);
        return bev;
    }
	
	public virtual void TextRead(List<string> infoList, ref int index) 
	{
        // The duration is always the first token of a behaviour. The index moves past it so that
        // subclasses can read their own fields next.
        m_fAbidanceTime = float.Parse(infoList[index++]);
		
	}

	protected float timeCount;
	protected QTEBase m_cQTE;
		
	protected bool isStarted;
	
	public virtual bool Init(QTEBase qTEBase)
	{
        IsOver = false;
		m_cQTE = qTEBase;
		if(m_cQTE == null)
		{
			return false;
		}
		
		timeCount = 0.0f;
		isStarted = false;
        
        return true;
	}
	
	public virtual bool Update()
	{
		if(m_cQTE == null)
		{
			return false;
		}
		
		return true;
	}
	
	public virtual void Quit()
	{
		m_cQTE = null;
        IsOver = true;
	}

	
}
