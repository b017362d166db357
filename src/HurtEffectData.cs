/*
 * Caches hit effect and sound ids for each pair of attack type and struck body type. The data is
 * read once in the constructor from a flat list with four fields per record. Loading and lookup
 * both use HurtEffect.CreatId, so a query rebuilds exactly the key that was stored.
 */
using System.Collections.Generic;
using UnityUtility;

public class HurtEffect
{
    public int ID { get; private set; }
    public int EffectID { get; private set; }
    public int SoundID { get; private set; }

    public void ReadData( List<string> infoList, ref int index )
    {
        int attackType, getType;

        attackType = int.Parse( infoList[ index++ ] );
        getType = int.Parse( infoList[ index++ ] );
        ID=CreatId(attackType,getType);

        EffectID = int.Parse( infoList[ index++ ] );
        SoundID = int.Parse( infoList[ index++ ] );
    }

    /// <summary>
    /// Attack type 2 against type 5 gives 100 * 2 + 5 = 205; keys stay distinct only while the
    /// second value is 0 to 99.
    /// </summary>
    public static int CreatId( int attackType, int getType )
    {
        return 100*attackType+getType;
    }
}

public class HurtEffectData:Singleton<HurtEffectData>
{
    private const string CONFIG_PATH = "conf/AttackAndHurt/HurtEffect";

    private Dictionary<int ,HurtEffect> hurtData=new Dictionary<int, HurtEffect>();

    public HurtEffectData()
    {
        ReadConfig();
    }


    public HurtEffect GetData( int attackType , int bodyType )
    {
        int id = HurtEffect.CreatId(attackType,bodyType);
        if ( hurtData.ContainsKey( id ) )
        {
            return hurtData[ id ];
        }

        return null;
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
            HurtEffect data = new HurtEffect();

            data.ReadData( list,ref index );
            // A repeated pair makes Add throw, which ends loading.
            hurtData.Add(data.ID,data);
        }
    }
}
