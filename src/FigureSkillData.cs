/*
 * Builds a cache of player skill entries from one config table, filled once when the singleton is
 * first constructed. The loader returns every field of the table as one flat list. Each nested
 * Data reads its own record from a shared cursor and moves the cursor past exactly the fields it
 * used, so the outer loop never needs to know record lengths. Lookups go through the record id.
 */
using System.Collections.Generic;
using UnityUtility;

public class FigureSkillData:Singleton<FigureSkillData>
{
    private const string CONFIG_PATH = "conf/DataFile/PlayerSkill/FigureSkill";

    /// <summary>
    /// Keyed by each record's first field; a repeated id makes Dictionary.Add throw, which stops
    /// loading.
    /// </summary>
    private Dictionary<int ,Data> _data = new Dictionary<int, Data>();

    public FigureSkillData()
    {
        ReadData();
    }

    /// <summary>
    /// Hands out the cache itself rather than a copy, so a caller's changes affect every later
    /// lookup.
    /// </summary>
    public Dictionary<int, Data> SkillData
    {
        get { return _data; }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public Data GetFigureSkillData( int id )
    {
        if ( _data.ContainsKey( id ) )
        {
            return _data[ id ];
        }
        

        return null;
    }

    private void ReadData()
    {
        List<string> list = UtilityLoader.LoadConfText( CONFIG_PATH);
        // An empty table leaves the cache empty instead of failing.
        if ( list.Count == 0 )
        {
            return;
        }

        int index = 0;
        while ( index < list.Count )
        {
            Data data = new Data();
            // ReadData leaves index at the start of the next record; a record cut short runs past
            // the end of the list and throws.
            data.ReadData( list,ref index );
            _data.Add( data.ID,data );
        }
    }

    public class Data
    {
        private int id;
        private int type;
        private int _index;
        private int useType;
        

        private int[] skillID;
        private float[] skillEnergy;

        public string Name { get; private set; }
        public string Description { get; private set; }
        public string IconPath { get; private set; }

        public SKILL_USE_TYPE UseType
        {
            get { return (SKILL_USE_TYPE)useType; }
        }

        public int[] SkillID
        {
            get { return skillID; }
        }

        public float[] EnergyCost
        {
            get { return skillEnergy; }
        }

        /// <summary>
        /// First level's skill id, or 0 when the table gave no levels.
        /// </summary>
        public int SkillID_F
        {
            get
            {
                if ( skillID == null||skillID.Length==0)
                {
                    return 0;
                }

                return skillID[ 0 ];
            }
        }

        public float EnergyCost_F
        {
            get
            {
                if ( skillEnergy == null || skillEnergy.Length == 0 )
                {
                    return 0;
                }

                return skillEnergy[ 0 ];
            }
        }


        public int ID
        {
            get { return id; }
        }

        public PLAYER_SKILL_TYPE Type
        {
            get { return ( PLAYER_SKILL_TYPE )type; }
        }

        public int Index
        {
            get { return _index; }
        }

        
        /// <summary>
        /// Record layout is id, type, index, name, description, icon path, use type, a level count
        /// N, then N pairs of skill id and energy cost. For N = 2 the record spans 8 + 4 = 12
        /// fields.
        /// </summary>
        public void ReadData( List<string> info, ref int index )
        {
            id = int.Parse( info[ index++ ] );
            type = int.Parse( info[ index++ ] );
            _index = int.Parse( info[ index++ ] );

            Name = info[ index++ ];
            Description = info[ index++ ];
            IconPath = info[ index++ ];
            
            useType = int.Parse( info[ index++ ] );
            

            int playerLevelCount = int.Parse( info[ index++ ] );
            skillID = new int[ playerLevelCount ];
            skillEnergy = new float[ playerLevelCount ];

            for ( int i = 0; i < playerLevelCount; i++ )
            {
               

                skillID[ i ] = int.Parse( info[ index++ ] );

                skillEnergy[ i ] = float.Parse( info[ index++ ] );
                
            }
        }
    }
    
}
