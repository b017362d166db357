/*
 * Holds two per-role tables of hatred values: how much a role hates each faction, and how much it
 * is hated by each. Both are filled from one config read in the constructor. Each record is four
 * fields: a role type, a combined list of faction types, and two combined value lists matched to
 * those factions by position.
 */
using System.Collections.Generic;
using UnityUtility;

public class HatedOrgInfo:Singleton<HatedOrgInfo>
{
    private const string CONFIG_PATH = "conf/HatredOrgInfo";

    private Dictionary<int ,Dictionary<ORG_TYPE,float>> orgHateValue=new Dictionary<int, Dictionary<ORG_TYPE, float>>();
    private Dictionary<int, Dictionary<ORG_TYPE, float>> orgBeHateValue = new Dictionary<int, Dictionary<ORG_TYPE, float>>();

    
    public HatedOrgInfo()
    {
        ReadData();
    }

    /// <summary>
    /// Returns -1 when either the role or the faction is absent; the be-hated lookup below uses the
    /// same fallback.
    /// </summary>
    public float GetRoleOrgHateValue( int roleType , ORG_TYPE orgType )
    {
        if ( orgHateValue.ContainsKey( roleType ) )
        {
            Dictionary<ORG_TYPE, float> temp = orgHateValue[ roleType ];
            if ( temp.ContainsKey( orgType ) )
            {
                return temp[ orgType ];
            }
        }

        return -1;
        
    }

    public float GetRoleOrgBeHatedValue( int roleType, ORG_TYPE orgType )
    {
        if ( orgBeHateValue.ContainsKey( roleType ) )
        {
            Dictionary<ORG_TYPE, float> temp = orgBeHateValue[ roleType ];
            if ( temp.ContainsKey( orgType ) )
            {
                return temp[ orgType ];
            }
        }

        return -1;
    }

   

    

    #region 数据读取

    private void ReadData()
    {
        List<string> list = UtilityLoader.LoadConfText( CONFIG_PATH );
        if ( list.Count <= 0 )
        {
            return;
        }

        int index = 0;

        while ( index < list.Count )
        {
            int roleType = int.Parse( list[ index++ ] );
            int[] intStr = UtilityStringData.GetIntFromCombineStr( list[ index++ ] );
            // A combined field that yields null ends loading. Roles already read are kept and the
            // rest of the table is skipped.
            if ( intStr == null )
            {
                return;
            }
            float[] floatStr = UtilityStringData.GetFloatFromCombineStr( list[ index++ ] );
            if ( floatStr == null )
            {
                return;
            }

            float[] hatedStr = UtilityStringData.GetFloatFromCombineStr( list[ index++ ] );
            if ( hatedStr == null )
            {
                return;
            }

            // Pairs the i-th faction with the i-th hate value and stops at the shorter of those
            // two lists. With 3 factions and 2 values, only the first two factions are stored.
            int length = intStr.Length > floatStr.Length ? floatStr.Length : intStr.Length;

            Dictionary<ORG_TYPE, float> tempInfo = new Dictionary<ORG_TYPE, float>();
            Dictionary<ORG_TYPE, float> tempHated = new Dictionary<ORG_TYPE, float>();
            for ( int i = 0; i < length; i++ )
            {
                tempInfo.Add( ( ORG_TYPE )intStr[ i ], floatStr[ i ] );
                if ( i < hatedStr.Length )
                {
                    tempHated.Add( ( ORG_TYPE )intStr[ i ], hatedStr[ i ] );
                }
            }
            
            // A role type that appears twice makes Add throw.
            orgHateValue.Add(roleType,tempInfo);
            orgBeHateValue.Add( roleType, tempHated );
        }
    }

    #endregion
}
