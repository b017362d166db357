/*
 * Caches charged-attack settings per weapon type and adept level, read once when the singleton is
 * constructed. The source is a flat list of config fields. Each record is a fixed run of fourteen
 * fields parsed by the nested Data. Storing and lookup both build the same combined key, so a
 * query finds what loading stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class GatherStengthData:Singleton<GatherStengthData>
{
    private const string CONFIG_PATH = "conf/AttackGatherStrength";

    private Dictionary<int ,Data> data=new Dictionary<int, Data>();

    

    public GatherStengthData()
    {
        ReadConfig();
    }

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
            Data data=new Data();
            data.ReadData( list,ref index );

            // The key comes from the parsed row, so two rows with the same weapon and level make
            // Add throw.
            this.data.Add( CreatId( data.WeaponType,data.AdeptLevel ),data );
        }
    }

    /// <summary>
    /// Returns null when no row matches the pair.
    /// </summary>
    public Data GetData( int weapontype, int adeptLevel )
    {
        int id = CreatId( weapontype, adeptLevel );
        if ( data.ContainsKey( id ) )
        {
            return data[ id ];
        }

        return null;
    }


    /// <summary>
    /// Weapon 3 at level 2 gives 3 * 1000 + 2 = 3002; keys stay distinct only while the level is
    /// within 0 to 999.
    /// </summary>
    private int CreatId( int weapontype, int adeptLevel )
    {
        return weapontype*1000+ adeptLevel;
    }


    public class Data
    {

        public int WeaponType { get; private set; }
        public int AdeptLevel { get; private set; }
        public float HoldeTime { get; private set; }
        public int ActionIndex_Start { get; private set; }
        public int ActionIndex { get; private set; }
        public int SkillID { get; private set; }

        public int EffectBefore { get; private set; }
        public int EffectSuccess { get; private set; }
        public int EffectAfter { get; private set; }

        public Vector3 EffectPos { get; private set; }

        public float StartShakeTime { get; private set; }
        public int ShakeID { get; private set; }
        
        /// <summary>
        /// Reads fourteen fields in a fixed order and leaves index at the first field of the next
        /// record.
        /// </summary>
        public void ReadData(List<string> infoList,ref int index)
        {
            WeaponType = int.Parse( infoList[ index++ ] );
            AdeptLevel = int.Parse( infoList[ index++ ] );
            HoldeTime = float.Parse( infoList[ index++ ] );
            ActionIndex_Start = int.Parse( infoList[ index++ ] );
            ActionIndex = int.Parse( infoList[ index++ ] );
            SkillID = int.Parse( infoList[ index++ ] );

            EffectBefore = int.Parse( infoList[ index++ ] );
            EffectSuccess = int.Parse( infoList[ index++ ] );
            EffectAfter = int.Parse( infoList[ index++ ] );

            // The effect position comes from three consecutive fields, read in x, y, z order.
            float z = 0;

            float x = float.Parse( infoList[ index++ ] );
            float y = float.Parse( infoList[ index++ ] );
            z = float.Parse( infoList[ index++ ] );
            EffectPos=new Vector3( x,y,z );

            StartShakeTime = float.Parse( infoList[ index++ ] );
            ShakeID = int.Parse( infoList[ index++ ] );
        }
    }
}
