/*
 * Holds one field as three strings, its full type name, name and value text, with helpers that
 * write and read an int.
 */
using System;

[Serializable]
public class DataField
{
    public string m_Type;
    public string m_Name;
    public string m_Value;

    public DataField()
    { }

    public DataField(string type, string name, string value)
    {
        m_Type = type;
        m_Name = name;
        m_Value = value;
    }

    public static DataField FromInt(string name, int val)
    {
        return new DataField(typeof(System.Int32).FullName, name, val.ToString());
    }

    public static int ToInt(DataField data)
    {
        int val;
        // Unparsable or null text leaves val at 0.
        Int32.TryParse(data.m_Value, out val);
        return val;
    }
}
