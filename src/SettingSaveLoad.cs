/*
 * Saves and restores an object's public instance fields as an XML file named by an integer id
 * under dir. Save and Load both build a pack with GetPack, one DataField per field whose value is
 * itself an XML string, and compare it with the file through CheckTwo. Save writes the pack only
 * when no file exists or the field layout matches, and Load writes the matching stored values back
 * through SetPack. Each step reports failure by logging and setting the shared static hasError,
 * which Save and Load clear on entry.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;

public class SettingSaveLoad
{
    /// <summary>
    /// Prefix for the log lines written by this class.
    /// </summary>
    private const string errorStr = "##关卡保存加载";
    /// <summary>
    /// Files live at dir plus "//" plus the id, with no extension, so id 7 is stored in a file
    /// named 7.
    /// </summary>
    public static string dir = Application.dataPath + "//Resources//conf//StageGate//Xmls";

    /// <summary>
    /// Callers read this after Save or Load; once any step in that call fails, it stays true.
    /// </summary>
    public static bool hasError = false;

    public static void CreateFile(string adir, string aname)
    {
        if (!Directory.Exists(adir))
        {
            Directory.CreateDirectory(adir);
        }
    }

    //保存物体
    public static void Save(object obj, int id)
    {
        hasError = false;

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        // A first save needs no comparison. An existing file is only overwritten when its field
        // types and names match the object's current fields, so a changed class does not replace
        // older data.
        if (!File.Exists(dir + "//" + id))
        {
            SerializeToFile(GetPack(obj), id);
        }
        else
        {
            List<DataField> list = CheckTwo(obj, id);
            if (list!= null)
            {
                SerializeToFile(GetPack(obj), id);
            }
            else
            {
                hasError = true;
                Debug.Log(errorStr);
            }
        }
    }

    //加载物体
    public static void Load(object obj, int id)
    {
        hasError = false;

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        if (!File.Exists(dir + "//" + id))
        {
            Debug.Log(errorStr + "##" + "No Data:##" + obj.ToString() + "##" + id);
            hasError = true;
            return;
        }

        // CheckTwo returns the file's entries, so SetPack assigns the stored values rather than
        // the object's own.
        List<DataField> list = CheckTwo(obj, id);
        if (list != null)
        {
            SetPack(obj, list);
        }
        else
        {
            Debug.Log(errorStr + "##" + "Not match:##" + obj.ToString() + "##" + id);
            hasError = true;
            return;
        }
    }

    /// <summary>
    /// Returns the file's pack when it has as many entries as the object's pack and each field of
    /// the object finds an entry with equal type name and name; otherwise it returns null. For
    /// example, an object with fields int a and string b matches a file holding exactly those two
    /// entries, but not one that adds a third entry or renames b.
    /// </summary>
    public static List<DataField> CheckTwo(object obj, int id)
    {
        List<DataField> me = GetPack(obj);
        List<DataField> other = DeserializeFromFile(id);

        if (other == null)
        {
            Debug.Log(errorStr);
            hasError = true;
            return null;
        }

        if (me.Count != other.Count)
        {
            Debug.Log(errorStr + "##Error!Not Match");

            hasError = true;
            return null;
        }

        // Matching is by type and name only; values are not compared and entry order does not
        // matter.
        foreach (DataField mi in me)
        {
            bool has = false;
            foreach (DataField oi in other)
            {
                if (oi.m_Type == mi.m_Type && oi.m_Name == mi.m_Name)
                {
                    has = true;
                    break;
                }
            }

            if (!has)
            {
                Debug.Log(errorStr + "##Error!Not Match!" + id.ToString());
                hasError = true;
                return null;
            }
        }

        return other;
    }

    //以文件保存对象
    public static void SerializeToFile(object obj, int id)
    {
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        // Save passes a List<DataField> here, which is the type DeserializeFromFile reads back
        // from the same path.
        StreamWriter f = new StreamWriter(dir + "//" + id);
        try
        {
            XmlSerializer xz = new XmlSerializer(obj.GetType());
            xz.Serialize(f, obj);
            f.Flush();
        }
        catch (Exception exc)
        {
            Debug.Log(errorStr + "##Error:" + exc.Message.ToString());
            hasError = true;
            return;
        }
        finally
        {
            // Closing in finally releases the file even when serialization throws.
            f.Close();
        }
    }

    //以文件读取对象
    public static List<DataField> DeserializeFromFile(int id)
    {
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        if (!File.Exists(dir + "//" + id))
        {
            Debug.Log(errorStr + "##Donnot Find The File:" + dir + "//" + id);
            hasError = true;
            return null;
        }

        // Stays null on a parse failure, so callers get null as well as hasError.
        List<DataField> obj = null;
        StreamReader f = new StreamReader(dir + "//" + id);

        try
        {
            XmlSerializer xz = new XmlSerializer(typeof(List<DataField>));
            obj = xz.Deserialize(f) as List<DataField>;
        }
        catch (Exception exc)
        {
            Debug.Log(errorStr + "##Error:" + exc.Message.ToString());
            hasError = true;
        }
        finally
        {
            f.Close();
        }

        return obj;
    }

    /// <summary>
    /// Returns the XML text of obj's runtime type, or null for a null value or a failed
    /// serialization.
    /// </summary>
    public static string SerializeToString(object obj)
    {
        // An unset field has no text; SetPack then keeps the field's current value.
        if (obj == null)
        {
            return null;
        }

        StringBuilder strb = new StringBuilder();
        StringWriter f = new StringWriter(strb);

        try
        {
            XmlSerializer xz = new XmlSerializer(obj.GetType());
            xz.Serialize(f, obj);
            f.Flush();
            return strb.ToString();
        }
        catch (Exception exc)
        {
            Debug.Log(errorStr + "##" + obj.GetType() + "##" + exc.Message.ToString());
            hasError = true;
            return null;
        }
        finally
        {
            f.Close();
        }
    }

    /// <summary>
    /// Returns null and sets hasError when the text does not parse as type.
    /// </summary>
    public static object DeserializeFromString(string str, Type type)
    {
        StringReader f = new StringReader(str);
        object obj = null;
        try
        {
            // Reads the text as XML of the field's declared type, as SerializeToString wrote it.
            XmlSerializer xz = new XmlSerializer(type);
            obj = xz.Deserialize(f);
        }
        catch (Exception exc)
        {
            Debug.Log(errorStr + "##" + str + "##" + exc.Message.ToString());
            hasError = true;
            return obj;
        }
        finally
        {
            f.Close();
        }

        return obj;
    }

    /// <summary>
    /// Builds one DataField per public instance field declared on obj's own type; DeclaredOnly
    /// leaves inherited fields out. Values are stored as XML strings. A single field whose type is
    /// not marked serializable makes the whole result null.
    /// </summary>
    public static List<DataField> GetPack(object obj)
    {
        if (obj == null)
        {
            Debug.Log(errorStr + "##" + obj);
            hasError = true;
            return null;
        }

        Type t = obj.GetType();

        List<DataField> pack = new List<DataField>();

        foreach (System.Reflection.FieldInfo info in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        {
            DataField df = new DataField();
            df.m_Type = info.FieldType.FullName;
            df.m_Name = info.Name;

            if (info.FieldType.IsSerializable)
            {
                df.m_Value = SerializeToString(info.GetValue(obj));
            }
            else
            {
                Debug.Log(errorStr + "##" + info.FieldType.FullName);
                Debug.Log(info.FieldType.IsArray);
                hasError = true;
                return null;
            }

            pack.Add(df);
        }

        return pack;
    }

    /// <summary>
    /// Assigns each field from the pack entries with the same full type name, the same name and a
    /// non-null value. Fields with no such entry keep their values, and if several entries match,
    /// the last one assigned wins.
    /// </summary>
    static void SetPack(object obj, List<DataField> pack)
    {
        if (obj == null || pack == null)
        {
            Debug.Log(errorStr + "##" + obj);
            hasError = true;
            return;
        }

        Type t = obj.GetType();

        foreach (System.Reflection.FieldInfo info in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        {
            // Stops at the first non-serializable field type, so fields after it are not restored,
            // though earlier ones already were.
            if (!info.FieldType.IsSerializable)
            {
                Debug.Log(errorStr + "##" + info.FieldType.FullName);
                Debug.Log(info.FieldType.IsArray);
                hasError = true;
                return;
            }

            foreach (DataField df in pack)
            {
                if (info.FieldType.FullName == df.m_Type && info.Name == df.m_Name && df.m_Value != null)
                {
                    // Every type goes through the default branch, which deserializes the text as
                    // the field's declared type.
                    switch (df.m_Type)
                    {
                        default:
                            info.SetValue(obj, DeserializeFromString(df.m_Value, info.FieldType));
                            break;
                    }
                }
            }
        }
    }
}
