/*
 * Flattens the members of several enum types into one dictionary keyed by sequential group
 * numbers. Each member gets a description for designers, and the table can be written out as a
 * text help document. Callers add types with AddEnumTypes, then map between group keys and enum
 * values or call SaveHelpDocuments. Clear restarts the keys at 0.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
/// <summary>
/// 描述 : 枚举类型数据组存取类
/// </summary>
public class EnumTypeGroup
{
    public class EnumData
    {
        public Type _EnumType;
        public string _EnumName;
        public int _EnumValue;
        public string _EnumDesc;
    }
    /// <summary>
    /// Next group key to hand out. It keeps growing across all added types, so keys are unique for
    /// the whole group rather than per enum.
    /// </summary>
    private int _EnumCount;
    /// <summary>
    /// Enum类型的列表
    /// </summary>
    private Dictionary<int, EnumData> _EnumList = new Dictionary<int, EnumData>();
    /// <summary>
    /// Exposes the live dictionary, so entries added or removed through it affect the keys
    /// AddEnumTypes can use.
    /// </summary>
    public Dictionary<int, EnumData> EnumGroup
    {
        get { return _EnumList; }
    }
    public int Count
    {
        get { return _EnumList.Count; }
    }
    /// <summary>
    /// 索引器
    /// </summary>
    public EnumData this[int groupvalue]
    {
        get
        {
            if (_EnumList.ContainsKey(groupvalue))
            {
                return _EnumList[groupvalue];
            }
            return null;
        }
    }

    public EnumTypeGroup()
    {
        Clear();
    }
    /// <summary>
    /// 添加一个枚举类型
    /// </summary>
    /// <param name="Enumtype"> 枚举数据类型 </param>
    public void AddEnumTypes(Type Enumtype)
    {
        if (_EnumList == null)
        {
            return;
        }
        string[] nameArr;
        // Every name is added, including aliases that share a value, so two names for one value
        // get two keys.
        nameArr = Enum.GetNames(Enumtype);
        foreach (string s in nameArr)
        {
            EnumData newTypeData = new EnumData();
            newTypeData._EnumType = Enumtype;
            newTypeData._EnumName = s;
            // Unboxing to int requires the enum's underlying type to be int; any other underlying
            // type throws InvalidCastException.
            newTypeData._EnumValue = (int)Enum.Parse(Enumtype, s);
            string mIndex = Enumtype.ToString() + "_" + newTypeData._EnumValue.ToString();
            // If the key is already taken, for example by an entry added through EnumGroup, the
            // member is logged and skipped without advancing the counter.
            if (_EnumList.ContainsKey(_EnumCount))
            {
                Debug.LogError("EnumTypeGroup : AddEnumTypes error ! At : " + _EnumCount + " = " + Enumtype.ToString() + "_" + newTypeData._EnumValue.ToString());
            }
            else
            {
                // Descriptions come from a different source for each type. ATTRIBUTE_TYPE uses the
                // attribute name. ITEM_ADD_ATTRIBUTE joins the key and value of its name pair.
                // BUFF_VALUE_TYPE uses a fixed pointer to the buff documentation. Everything else
                // uses the item type name, with a fixed placeholder when that name is empty.
                if (Enumtype == typeof(ATTRIBUTE_TYPE))
                {
                    newTypeData._EnumDesc = ModAttribute.GetAttributeName((ATTRIBUTE_TYPE)newTypeData._EnumValue);
                }
                else if (Enumtype == typeof(ITEM_ADD_ATTRIBUTE))
                {
                    newTypeData._EnumDesc = CItemStaticManager.GetItemAddAttributeName((ITEM_ADD_ATTRIBUTE)newTypeData._EnumValue).Key;
                    newTypeData._EnumDesc += CItemStaticManager.GetItemAddAttributeName((ITEM_ADD_ATTRIBUTE)newTypeData._EnumValue).Value;
                }
                else if (Enumtype == typeof(BUFF_VALUE_TYPE))
                {
                    newTypeData._EnumDesc = "BUFF类型请参看buff相关文档";
                }
                else
                {
                    string temp = CItemStaticManager.GetItemTypeName(Enumtype, newTypeData._EnumValue);
                    newTypeData._EnumDesc = string.IsNullOrEmpty(temp) ? "暂无说明" : temp;
                }
                _EnumList.Add(_EnumCount, newTypeData);
                _EnumCount++;
            }
        }
    }
    public void Clear()
    {
        _EnumCount = 0;
        _EnumList.Clear();
    }
    /// <summary>
    /// Returns the enum value stored under a group key, or -1000 when the key is absent. Test for
    /// -1000 specifically, because 0 and -1 can be real enum values.
    /// </summary>
    public int GetEnumByGroupValue(int groupvalue)
    {
        if (_EnumList.ContainsKey(groupvalue))
        {
            return _EnumList[groupvalue]._EnumValue;
        }
        return -1000;
    }
    /// <summary>
    /// 获取枚举类型在默认索引组中的值
    /// </summary>
    /// <param name="EnumType"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public int GetGroupValueByEnum(Type EnumType, int value)
    {
        if (_EnumList.Count <= 0)
        {
            return -1000;
        }
        foreach (KeyValuePair<int, EnumData> kvp in _EnumList)
        {
            if (kvp.Value._EnumType == EnumType && kvp.Value._EnumValue == value)
            {
                return kvp.Key;
            }
        }
        return -1000;
    }
    /// <summary>
    /// 外部调用输出
    /// </summary>
    public void SaveHelpDocuments(string name)
    {
        // An empty group writes nothing and leaves any earlier file as it was.
        if (_EnumList == null || _EnumList.Count <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            name = "EnumTypeHelpDocument.txt";
        }
        // The file goes under Resources/conf in the project's data folder, with forward slash
        // separators. FileMode.Create overwrites an existing file of that name.
        string FilePath = Application.dataPath + "/Resources/conf/"+name;
        FileStream fs = new FileStream(FilePath,FileMode.Create,FileAccess.ReadWrite);
        StreamWriter sw = new StreamWriter(fs);
        
        // The whole text is built in memory and written once. The header row is added only before
        // the first entry.
        bool bIsFirst = true;
        string strTag = "  /  ";
        string value=string.Empty;
        foreach (KeyValuePair<int,EnumData> _data in _EnumList)
        {
            if(bIsFirst)
            {
                value = "行数";value += strTag;
                value += "所属枚举类型"; value += strTag;
                value += "所属类型中的枚举值"; value += strTag;
                value += "所属类型中的枚举索引序列"; value += strTag;
                value += "类型描述"; value += strTag;
                value += "\n";
                bIsFirst = false;
            }
            // Each row holds the group key, enum type, member name, numeric value and description.
            // Every field is followed by the separator, so each row ends with a trailing
            // separator.
            value += _data.Key;value += strTag;
            value += _data.Value._EnumType;value += strTag;
            value += _data.Value._EnumName;value += strTag;
            value += _data.Value._EnumValue;value += strTag;
            value += _data.Value._EnumDesc;value += strTag;
            value += "\n";
        }

        sw.Write(value);

        // Closing the writer flushes the buffered text to the file.
        sw.Close();
        fs.Close();      
    }
}
