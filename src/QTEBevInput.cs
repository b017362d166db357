/*
 * Waits for a button press within a time window. Init looks up the button by ID, and the first
 * Update creates an icon placed relative to the target transform. Each Update then checks for
 * timeout and input. When the button reports input and every entry rule evaluates true, KeyEvent
 * runs and the behaviour quits. With an empty rule list, no press can succeed.
 */
using UnityEngine;
using System.Collections.Generic;


// 输入
public class QTEBevInput : QTEBev
{
	public int m_iKeyId { get; private set; }
	public Vector3 m_vecIconPos { get; private set; }
	
    private GameObject iconGameObj;
	
    private QTEButtonBase button;
    private List<EnterRuleBase> ruleBase = new List<EnterRuleBase>();
	
    public QTEBevInput()
    {
        isMultiBev = false;
    }

    public QTEBevInput(QTEBevInput clone) : base(clone)
    {
        isMultiBev = false;
        m_iKeyId = clone.m_iKeyId;
        m_vecIconPos = clone.m_vecIconPos;
        // The rule objects are shared by reference with the template, not cloned.
        ruleBase.Clear();
        foreach (EnterRuleBase tmp in clone.ruleBase)
        {
            ruleBase.Add(tmp);
        }
        
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevInput(this);

        return bev;
    }
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }

		
		button = Singleton<QTEButtonManager>.GetInstance().GetQTEButtonByID(m_iKeyId);
		if(button == null)
		{
			return false;
		}
		
		return true;
	}
	
	public override void TextRead (List<string> infoList, ref int index)
	{
        base.TextRead(infoList, ref index);
		
		m_iKeyId = int.Parse(infoList[index++]);
		float posX = float.Parse(infoList[index++]);
		float posY = float.Parse(infoList[index++]);
		float posZ = float.Parse(infoList[index++]);
		
		
		m_vecIconPos = new Vector3(posX,posY,posZ);
		
		// A count comes next, then for each rule a class name resolved through Type.GetType,
		// followed by that rule's own tokens, which it reads while advancing the index.
		int num = int.Parse(infoList[index++]);
		ruleBase.Clear();
		for(int i=0;i<num;++i)
		{
			string className = infoList[index++];
			EnterRuleBase rule = System.Activator.CreateInstance(System.Type.GetType(className)) as EnterRuleBase;
			rule.TextRead(infoList, ref index);
			
			ruleBase.Add(rule);
		}
	}
	
	public override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}

		if(button == null)
		{
			return false;
		}
			
		if(!isStarted)
		{
            iconGameObj = LoadMachine.InstantiateObject(Singleton<QTEButtonManager>.GetInstance().icon) as GameObject;
			iconGameObj.GetComponent<QTEIcon>().SetQTEIcon(m_cQTE.GetTargetTrans(),m_vecIconPos);
			
			isStarted = true;
		}
		
		timeCount += GameTime.deltaTime;
		
		// The timeout is tested before input, so a press on the frame the window closes is
		// ignored.
		if(timeCount >= m_fAbidanceTime)
		{
			Quit();
			return false;
		}
		
		if(button.CheckInput() && ruleBase.Count > 0)
		{
			// Every rule is evaluated even after one fails. Success requires all of them: for
			// example, 2 true out of 3 does not trigger.
			int j = 0;
			foreach(EnterRuleBase rule in ruleBase)
			{
                if (rule.Evaluate(m_cQTE))
				{
					j++;
				}
			}
			
			// 规则全部符合
            if (j == ruleBase.Count)
			{
				KeyEvent();
				Quit();
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Hook for subclasses, run on a successful press just before Quit. It is empty here.
	/// </summary>
	public virtual void KeyEvent()
	{
		
	}

	public override void Quit ()
	{
		base.Quit ();
		
        // The icon exists only if Update reached the start step. Init failure or an early Quit
        // leaves it null.
        if (iconGameObj != null)
        {
		    GameObject.Destroy(iconGameObj);
        }
	}
	
}
