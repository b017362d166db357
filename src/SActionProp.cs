/*
 * One of the four action slots of an SActionInfo: the kind of effect (Type), its value and the
 * delay before it applies. Read/Write use CSerializer in the same field order as TextRead.
 */
using System.Collections.Generic;

public class SActionProp
{
    private short m_sType;
    private int m_iValue;
    private float m_fDelay;

    public short Type
    {
        get { return m_sType; }
    }

    public int Value
    {
        get { return m_iValue; }
    }

    public float Delay
    {
        get { return m_fDelay; }
    }

    public void Write(CSerializer cs)
    {
        cs.Write(m_sType);
        cs.Write(m_iValue);
        cs.Write(m_fDelay);
    }

    public void Read(CSerializer cs)
    {
        m_sType = cs.ReadInt16();
        m_iValue = cs.ReadInt32();
        m_fDelay = cs.ReadFloat();
    }

    public void TextRead(List<string> infoList, ref int index)
    {
        m_sType = System.Convert.ToInt16(infoList[index++]);
        m_iValue = System.Convert.ToInt32(infoList[index++]);
        m_fDelay = System.Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
    }
}
