/*
 * Applies a one-shot change to a role attribute. Init takes the attribute module from the source
 * or target role. The first Update applies m_fValue, quits, and always returns false. A value of
 * zero quits without changing anything.
 */
using UnityEngine;


// 修改角色的属性，如果数值在正负1之间那么认为是百分比那么修改百分比，如果数值未1and-1则认为是值，修改值
public class QTEBevChangeAttribute : QTEBev
{
    public bool m_bIsSource { get; private set; }
    public float m_fValue { get; private set; }
    public int m_iAttType { get; private set; }

    protected ModAttribute modAttribute;

    public QTEBevChangeAttribute()
    {
        isMultiBev = true;
    }

    public QTEBevChangeAttribute(QTEBevChangeAttribute clone)
        : base(clone)
    {
        isMultiBev = true;
        m_bIsSource = clone.m_bIsSource;
        m_fValue = clone.m_fValue;
        m_iAttType = clone.m_iAttType;
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevChangeAttribute(this);

        return bev;
    }
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }

        Role tmpRole = m_bIsSource ? m_cQTE.GetSourceRole() : m_cQTE.GetTargetRole();
        if (tmpRole == null)
        {
            return false;
        }

        // If the role has no module of this type, the as-cast leaves modAttribute null and Init
        // still succeeds. Update then returns false on every call without quitting.
        modAttribute = tmpRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		return true;
	}
	
	public override bool Update ()
	{
        if (modAttribute == null)
        {
            return false;
        }

        if (m_fValue == 0.0f)
        {
            Quit();
            return false;
        }

        // m_fValue 在 1 与 -1 之间认为是百分比
        if (m_fValue <= 1.0f && m_fValue >= -1.0f)
        {
            modAttribute.UpdateAttributePercent((ATTRIBUTE_TYPE)m_iAttType, m_fValue);
        }
        
        // 在 1 与 -1 之外  那么认为是数直
        else
        {
            modAttribute.UpdateAttributeNum((ATTRIBUTE_TYPE)m_iAttType, m_fValue);
        }

        Quit();
        return false;
	}

	public override void Quit ()
	{
		base.Quit ();
        modAttribute = null;
	}

    /// <summary>
    /// Tokens come in this order: duration, source flag, value, then attribute type, which is cast
    /// to ATTRIBUTE_TYPE in Update.
    /// </summary>
    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);


        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
        m_fValue = float.Parse(infoList[index++]);
        m_iAttType = int.Parse(infoList[index++]);
    }
}
