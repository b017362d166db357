/*
 * Holds two hit-reaction caches. AttackEffectData reads a flat field list in its constructor and
 * lets each RoleAttackBevData consume one fixed-width record, keyed by one number built from id,
 * type and state. HurtBevData instead reads a text asset line by line, skipping comment and blank
 * lines. It keys each row by its first column and keeps the remaining columns as raw strings.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtility;

public class RoleAttackBevData
{
    public ulong ID { get; private set; }
    public int DirectionType { get; private set; }
    public int HurtType { get; private set; }
    public bool EnableSki { get; private set; }
    public bool EnableRotate { get; private set; }
    public float Height { get; private set; }
    public float HMoveValue { get; private set; }
    public int AniIndex { get; private set; }

    /// <summary>
    /// Consumes ten fields. The file gives id, state, type in that order, and the key is then built
    /// in GetDataID's id, type, state order.
    /// </summary>
    public void ReadData( List<string> infoList, ref int index )
    {
        int id, type, state;
        id = int.Parse( infoList[ index++ ] );
        state = int.Parse( infoList[ index++ ] );
        type = int.Parse( infoList[ index++ ] );
        ID = GetDataID(id,type,state );

        DirectionType = int.Parse( infoList[ index++ ] );
        HurtType = int.Parse( infoList[ index++ ] );
        // Only cells starting with upper-case TRUE count as true; "true" or "1" give false.
        EnableSki = infoList[ index++ ].StartsWith( "TRUE" )?true:false;
        EnableRotate = infoList[ index++ ].StartsWith( "TRUE" )?true:false;
        Height = float.Parse( infoList[ index++ ] );
        HMoveValue = float.Parse( infoList[ index++ ] );
        AniIndex = int.Parse( infoList[ index++ ] );
    }

    /// <summary>
    /// For id 12, type 3 and state 1 the key is 12 * 10000 + 3 * 10 + 1 = 120031. Keys stay
    /// distinct only while state is 0 to 9 and type is 0 to 999.
    /// </summary>
    public static ulong GetDataID( int id, int type, int state )
    {
        return ( ulong )( id * 10000 + type * 10 + state );
    }
}

public class AttackEffectData:Singleton<AttackEffectData>
{
    private const string CONFIG_PATH = "conf/AttackAndHurt/HurtBev/RoleAttackEffect";

    private Dictionary<ulong, RoleAttackBevData> attackData=new Dictionary<ulong, RoleAttackBevData>();

    public AttackEffectData()
    {
        ReadConfig();
    }
    
    /// <summary>
    /// Builds the same key as loading, so the arguments go in id, type, state order; returns null
    /// when absent.
    /// </summary>
    public RoleAttackBevData GetData( int id, int type ,int state)
    {
        ulong datderId = RoleAttackBevData.GetDataID( id, type, state );

        if ( attackData.ContainsKey( datderId ) )
        {
            return attackData[ datderId ];
        }

        return null;
    }

    #region 读数据
    private void ReadConfig()
    {
         List<string> list = UtilityLoader.LoadConfText( CONFIG_PATH );

        if ( list.Count <= 0 )
        {
            return;
        }

        int index = 0;

        while ( index < list.Count )
        {
            RoleAttackBevData data=new RoleAttackBevData();

            data.ReadData( list,ref index );
            attackData.Add(data.ID,data);
        }
    }

    #endregion

}

public class HurtBevData:Singleton<HurtBevData>
{

    private const string CONFIG_PATH = "conf/AttackAndHurt/HurtBev";

    

    private Dictionary<int, Data> hurtBevData = new Dictionary<int, Data>();

    public HurtBevData()
    {
        ReadData();
    }

    public Data GetData(int id)
    {
        if ( hurtBevData.ContainsKey( id ) )
        {
            return hurtBevData[ id ];
        }

        return null;
    }


    /// <summary>
    /// Public, so it can run again. A missing asset returns before the clear and leaves the current
    /// cache untouched.
    /// </summary>
    public void ReadData()
    {

        TextAsset asset = (TextAsset)ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset));
        if (asset == null)
            return;

        hurtBevData.Clear();

        using (StringReader stringReader = new StringReader(asset.text))
        {
            while (stringReader.Peek() >= 0)
            {
                string line = stringReader.ReadLine();
                line = line.Trim();

                // Lines are trimmed first, so indented comment markers and whitespace-only lines
                // are skipped as well.
                if (line.StartsWith("#") || string.IsNullOrEmpty(line) || line.StartsWith("\n"))
                    continue;

                Data data = new Data();
                data.ReadData(line);

                hurtBevData.Add(data.ID, data);
            }
        }
    }



    public class Data
    {

        public int ID { get; private set; }
        public int Type { get; private set; }

        public string[] StrData { get; private set; }

        public void ReadData(string s)
        {
            // The split drops empty cells, so a blank column shifts later values left by one; a
            // row needs at least two values.
            string[] values = s.Split(new char[] { '\r', '\n', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);

            ID = int.Parse(values[0]);
            Type = int.Parse(values[1]);

            StrData = new string[values.Length - 2];
            for (int i = 0; i < StrData.Length; i++)
            {
                StrData[i] = values[i + 2];
            }

        }
    }
}
