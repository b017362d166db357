/*
 * Holds a list of strings that callers can read or replace through ItemList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class AchievementList
{
    List<string> itemList = new List<string>();

    public AchievementList()
    {
        
    }

    public List<string> ItemList
    {
        get { return itemList; }
        set { itemList = value; }
    }
}
